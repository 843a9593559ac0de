/// <summary>
/// Declares a distinct type that adds nothing to HumanClanhallControllerBase.
/// </summary>
public class HumanClanHallLevel3 : HumanClanhallControllerBase
{
}
