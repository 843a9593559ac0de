/// <summary>
/// Declares a distinct type that adds nothing to HumanPlasmaControllerBase.
/// </summary>
public class HumanPlasmaTurretLevel2 : HumanPlasmaControllerBase
{
}
