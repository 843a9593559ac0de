/*
 * Fills one tournament row from a user hash and copes with missing or malformed fields. str turns
 * a missing key into an empty string, and num turns anything that is not an integer into 0.
 */
using System.Collections;

/// <summary>
/// One row of the tournament table, read from a user hash of get_tournament.
/// </summary>
public class TournamentUser
{
	public string user_id;
	public string diplsay_name;
	public int place;
	public int value;
	public int delta;
	public int level;
	public int rating;
	public bool premium_active;
	public int clan_id;
	public string clan_name;
	public int clan_icon;

	public void from_hash(Hashtable data)
	{
		user_id = str(data, "user_id");
		diplsay_name = str(data, "name");
		clan_name = str(data, "clan_name");
		place = num(data, "place");
		value = num(data, "value");
		delta = num(data, "delta");
		level = num(data, "level");
		rating = num(data, "rating");
		clan_id = num(data, "clan_id");
		clan_icon = num(data, "clan_icon");
		object premium = data["premium_active"];
		// A JSON boolean is used as it is; otherwise the value is parsed as a number, so 1 and "1"
		// give true while the string "true" gives false.
		premium_active = premium is bool ? (bool)premium : num(data, "premium_active") > 0;
	}

	private static string str(Hashtable data, string key)
	{
		return data[key] == null ? string.Empty : data[key].ToString();
	}

	private static int num(Hashtable data, string key)
	{
		int v;
		return int.TryParse(str(data, key), out v) ? v : 0;
	}
}
