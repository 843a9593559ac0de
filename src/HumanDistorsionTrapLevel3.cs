/// <summary>
/// Declares a distinct type that adds nothing to HumanDistorsionTrapControllerBase.
/// </summary>
public class HumanDistorsionTrapLevel3 : HumanDistorsionTrapControllerBase
{
}
