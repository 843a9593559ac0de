/// <summary>
/// A single Sensei quest type that derives from EventQuestBase and adds nothing to it.
/// </summary>
public class Sensei1Quest : EventQuestBase {}
