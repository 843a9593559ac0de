/// <summary>
/// Three numbered produce quest types that derive from EventQuestBase and add nothing to it.
/// </summary>
public class Produce1Quest : EventQuestBase {}
public class Produce2Quest : EventQuestBase {}
public class Produce3Quest : EventQuestBase {}
