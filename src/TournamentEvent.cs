/*
 * Event carrying a Hashtable payload under a type string such as ADD_USER_SCORE. clone passes the
 * same table to the copy, so a change made through either event shows in both.
 */
using System.Collections;

public class TournamentEvent : SimpleEvent
{
	public TournamentEvent(string type, Hashtable data)
	{
		this.type = type;
		this.data = data;
	}

	public override SimpleEvent clone()
	{
		return new TournamentEvent(this.type, this.data);
	}

	public override string ToString()
	{
		return string.Format("[{0}] {1} data: {2}", "TournamentEvent", this.type, this.data.toJson());
	}

	public const string ADD_USER_SCORE = "add_user_score";

	public Hashtable data;
}
