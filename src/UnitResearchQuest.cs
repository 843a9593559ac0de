/// <summary>
/// Three numbered unit-research quest types that derive from QuestBase and add nothing to it.
/// </summary>
public class UnitResearch1Quest : QuestBase {}
public class UnitResearch2Quest : QuestBase {}
public class UnitResearch3Quest : QuestBase {}
