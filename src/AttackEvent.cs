/// <summary>
/// Event carrying the result of an attack under a type string such as ATTACK_END, with its data in
/// public fields that the sender fills after construction.
/// </summary>
public class AttackEvent : SimpleEvent
{
	/// <summary>
	/// Runs the parameterless base constructor and then sets type itself. Every result field starts
	/// at false or zero until the sender assigns it.
	/// </summary>
	public AttackEvent(string type)
	{
		this.type = type;
	}

	public override SimpleEvent clone()
	{
		AttackEvent attackEvent = new AttackEvent(this.type);
		attackEvent.is_pvp = this.is_pvp;
		attackEvent.is_win = this.is_win;
		attackEvent.defender_hq_level = this.defender_hq_level;
		attackEvent.destroyed_buildings_number = this.destroyed_buildings_number;
		return attackEvent;
	}

	public override string ToString()
	{
		return string.Format("[{0}] {1} is_pvp: {2} is_win: {3} defender_hq_level: {4} destroyed buildings: {5} essence stolen: {6} defending units killed: {7}", new object[]
		{
			"AttackEvent",
			this.type,
			this.is_pvp,
			this.is_win,
			this.defender_hq_level,
			this.destroyed_buildings_number,
			this.essence_stolen,
			this.defending_units_killed
		});
	}

	public const string ATTACK_END = "attack_end";

	public bool is_pvp;

	public bool is_win;

	public bool is_training;

	public int defender_hq_level;

	public int destroyed_buildings_number;

	public int essence_stolen;

	public int defending_units_killed;

	public int stars;
}
