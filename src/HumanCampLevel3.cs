/// <summary>
/// Declares a distinct type that adds nothing to HumanCampControllerBase.
/// </summary>
public class HumanCampLevel3 : HumanCampControllerBase
{
}
