/// <summary>
/// Three numbered PvE quest types that derive from QuestBase and add nothing to it.
/// </summary>
public class Pve1Quest : QuestBase {}
public class Pve2Quest : QuestBase {}
public class Pve3Quest : QuestBase {}
