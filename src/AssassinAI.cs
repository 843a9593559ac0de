// Assassin: goes for the weakest defender of its first priority kind; HumanAssassin jumps to it.
public class AssassinAI : AttackerUnitAI
{
	public AssassinAI(HumanAssassin unit) : base(unit)
	{
	}

	protected override ObjectBase find_target()
	{
		ObjectBase target = best_target(enemies);
		return target ? target : base.find_target();
	}

	protected override bool can_pick(ObjectBase obj)
	{
		int[] p = _owner.priorities;
		return base.can_pick(obj) && (p == null || p.Length == 0 || p[0] == -1 || obj.priority_tag == p[0]);
	}

	protected override float target_score(ObjectBase obj)
	{
		return obj.attributes.hitpoints;
	}
}
