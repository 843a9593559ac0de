/// <summary>
/// Event quest with no members of its own; behaviour comes from EventQuestBase.
/// </summary>
public class Archaeologist3Quest : EventQuestBase
{
}
