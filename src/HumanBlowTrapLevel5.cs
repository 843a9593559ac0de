/// <summary>
/// Declares a distinct type that adds nothing to HumanBlowTrapControllerBase.
/// </summary>
public class HumanBlowTrapLevel5 : HumanBlowTrapControllerBase
{
}
