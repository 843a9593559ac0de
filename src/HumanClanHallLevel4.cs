/// <summary>
/// Declares a distinct type that adds nothing to HumanClanhallControllerBase.
/// </summary>
public class HumanClanHallLevel4 : HumanClanhallControllerBase
{
}
