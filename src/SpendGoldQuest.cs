/// <summary>
/// Three numbered spend-gold quest types that derive from EventQuestBase and add nothing to it.
/// </summary>
public class SpendGold1Quest : EventQuestBase {}
public class SpendGold2Quest : EventQuestBase {}
public class SpendGold3Quest : EventQuestBase {}
