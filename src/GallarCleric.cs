/// <summary>
/// Healer unit that sets its gun by looking up "Gallar_sh_Weapon_R" by name under its prefab.
/// </summary>
public class GallarCleric : HealerUnitBase {
	protected override void init_gun() {
		_gun = _prefab.Find("Gallar_sh_Weapon_R");
	}
}
