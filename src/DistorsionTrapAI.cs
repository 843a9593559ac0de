// Distortion trap: set off only by attackers with at least its _min_armor armour.
public class DistorsionTrapAI : TurretAI
{
	private int _min_armor;

	public DistorsionTrapAI(HumanDistorsionTrapControllerBase trap) : base(trap)
	{
		_min_armor = trap.base_class.get_param<int>("_min_armor");
	}

	public override bool is_valid_target_for_attack(ObjectBase target)
	{
		return base.is_valid_target_for_attack(target) && target.attributes.armor.value >= _min_armor;
	}
}
