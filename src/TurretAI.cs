// Defence building: keeps firing at its target while it stays in range, else takes the best attacker
// in range (the nearest one here) outside its safety range.
public class TurretAI : AIBase
{
	public TurretAI(TurretBase turret) : base(turret)
	{
	}

	protected override void think()
	{
		if (!can_attack)
		{
			current_target = find_target();
		}
	}

	protected override bool can_pick(ObjectBase obj)
	{
		return in_range(obj);
	}
}
