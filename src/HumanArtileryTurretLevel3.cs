/// <summary>
/// Declares a distinct type that adds nothing to HumanArtileryControllerBase.
/// </summary>
public class HumanArtileryTurretLevel3 : HumanArtileryControllerBase
{
}
