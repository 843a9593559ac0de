// Clan hall: sends out the donated troops once an attacker comes within its reach, then rests.
public class ClanHallBuildingAI : AIBase
{
	private ClanHallBuildingBase _hall;

	public ClanHallBuildingAI(ClanHallBuildingBase hall) : base(hall)
	{
		_hall = hall;
	}

	protected override void think()
	{
		current_target = find_target();
		if (have_target())
		{
			_hall.spawn_units();
			enabled = false;
		}
	}
}
