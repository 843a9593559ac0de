/*
 * Met while the tournament named by the tournamet_key entry is active and at least time_left
 * seconds remain; for example, time_left 60 fails with 59 seconds left.
 */
using System.Collections;

public class TournamentActiveRequirement : RequirementBase
{
	private string tournament_key;
	private int time_left;
	
	public TournamentActiveRequirement(object tournamet_data) : base(tournamet_data)
	{
		tournament_key = RtsHash.get_string(tournamet_data as Hashtable, "tournamet_key", string.Empty);
		time_left = RtsHash.get_int(tournamet_data as Hashtable, "time_left", 0);
	}
	
	public override bool is_met
	{
		get { return TournamentManager.is_active(tournament_key) && !(TournamentManager.seconds_left < time_left); }
	}
}
