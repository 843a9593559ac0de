/// <summary>
/// Declares a distinct type that adds nothing to GunTurretBase.
/// </summary>
public class HumanGunTurretLevel10 : GunTurretBase
{
}
