/// <summary>
/// Three numbered hero quest types that derive from QuestBase and add nothing to it.
/// </summary>
public class Hero1Quest : QuestBase {}
public class Hero2Quest : QuestBase {}
public class Hero3Quest : QuestBase {}
