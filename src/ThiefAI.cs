// Thief: steals from the nearest building that still has loot (LootBuilding.hit), moves on when it is
// empty, and fights by the usual rules when no loot is left.
public class ThiefAI : AttackerUnitAI
{
	public ThiefAI(HumanThief unit) : base(unit)
	{
	}

	protected override void think()
	{
		LootBuilding loot = current_target as LootBuilding;
		if (loot && loot == primary_target && loot.avaliable_loot <= 0)
		{
			current_target = primary_target = null;
		}
		base.think();
	}

	protected override ObjectBase find_target()
	{
		ObjectBase target = best_target(enemies);
		return target ? target : base.find_target();
	}

	protected override bool can_pick(ObjectBase obj)
	{
		LootBuilding loot = obj as LootBuilding;
		return loot && loot.avaliable_loot > 0;
	}
}
