/// <summary>
/// Declares a distinct type that adds nothing to HumanGaussControllerBase.
/// </summary>
public class HumanGaussTurretLevel2 : HumanGaussControllerBase
{
}
