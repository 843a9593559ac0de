/// <summary>
/// Three numbered destroy-walls quest types that derive from EventQuestBase and add nothing to it.
/// </summary>
public class DestroyWalls1Quest : EventQuestBase {}
public class DestroyWalls2Quest : EventQuestBase {}
public class DestroyWalls3Quest : EventQuestBase {}
