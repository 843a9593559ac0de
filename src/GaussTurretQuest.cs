/// <summary>
/// Three numbered Gauss turret quest types that derive from EventQuestBase and add nothing to it.
/// </summary>
public class GaussTurret1Quest : EventQuestBase {}
public class GaussTurret2Quest : EventQuestBase {}
public class GaussTurret3Quest : EventQuestBase {}
