/// <summary>
/// Three numbered steal quest types that derive from EventQuestBase and add nothing to it.
/// </summary>
public class Steal1Quest : EventQuestBase {}
public class Steal2Quest : EventQuestBase {}
public class Steal3Quest : EventQuestBase {}
