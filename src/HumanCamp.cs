/// <summary>
/// Declares a distinct type that adds nothing to HumanCampControllerBase.
/// </summary>
public class HumanCamp : HumanCampControllerBase
{
}
