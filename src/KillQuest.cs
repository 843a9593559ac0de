/// <summary>
/// Three numbered kill quest types that derive from EventQuestBase and add nothing to it.
/// </summary>
public class Kill1Quest : EventQuestBase {}
public class Kill2Quest : EventQuestBase {}
public class Kill3Quest : EventQuestBase {}
