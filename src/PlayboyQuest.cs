/// <summary>
/// Three numbered Playboy quest types that derive from EventQuestBase and add nothing to it.
/// </summary>
public class Playboy1Quest : EventQuestBase {}
public class Playboy2Quest : EventQuestBase {}
public class Playboy3Quest : EventQuestBase {}
