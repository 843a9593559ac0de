/// <summary>
/// Three numbered helper quest types that derive from EventQuestBase and add nothing to it.
/// </summary>
public class Helper1Quest : EventQuestBase {}
public class Helper2Quest : EventQuestBase {}
public class Helper3Quest : EventQuestBase {}
