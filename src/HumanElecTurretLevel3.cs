/// <summary>
/// Declares a distinct type that adds nothing to ElecTurretBase.
/// </summary>
public class HumanElecTurretLevel3 : ElecTurretBase
{
}
