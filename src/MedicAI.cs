// Medic: follows the nearest wounded ally (else the nearest healthy one) and heals it through the
// owner's attack while it is wounded and in range.
public class MedicAI : AIBase
{
	public MedicAI(HealerUnitBase unit) : base(unit)
	{
	}

	public override bool is_valid_target_for_attack(ObjectBase target)
	{
		return is_alive(target) && target != _owner && target.side == _owner.side && (!target.is_building || target.is_turret);
	}

	protected override void think()
	{
		current_target = find_target();
		base.think();
	}

	protected override ObjectBase find_target()
	{
		return Config.object_manager.get_target_for_medic(_owner);
	}

	protected override void attack()
	{
		if (current_target.attributes.hitpoints < current_target.attributes.max_hitpoints.value)
		{
			base.attack();
		}
	}
}
