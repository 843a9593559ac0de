/// <summary>
/// Declares a distinct type that adds nothing to HumanCampControllerBase.
/// </summary>
public class HumanCampLevel5 : HumanCampControllerBase
{
}
