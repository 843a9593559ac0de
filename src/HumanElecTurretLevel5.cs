/// <summary>
/// Declares a distinct type that adds nothing to ElecTurretBase.
/// </summary>
public class HumanElecTurretLevel5 : ElecTurretBase
{
}
