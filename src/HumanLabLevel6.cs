/// <summary>
/// Declares a distinct type that adds nothing to HumanLabControllerBase.
/// </summary>
public class HumanLabLevel6 : HumanLabControllerBase
{
}
