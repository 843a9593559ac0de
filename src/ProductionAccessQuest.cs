/// <summary>
/// Three numbered production-access quest types that derive from QuestBase and add nothing to it.
/// </summary>
public class ProductionAccess1Quest : QuestBase {}
public class ProductionAccess2Quest : QuestBase {}
public class ProductionAccess3Quest : QuestBase {}
