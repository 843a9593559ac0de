using System.Collections;

/// <summary>
/// Player and clan ratings: get_tops_data answers with tops_data {users, clans}, each a table of
/// rows keyed by position.
/// </summary>
public class TopsManager
{
	public static System.Action<Hashtable> on_load_users_callback;
	public static System.Action<Hashtable> on_load_clans_callback;

	public static void load_tops_data()
	{
		Config.request_queue.add_urgent_command("get_tops_data");
	}

	public static void recieve_data(Hashtable data)
	{
		if (data == null) return;
		if (on_load_users_callback != null) on_load_users_callback(data["users"] as Hashtable);
		if (on_load_clans_callback != null) on_load_clans_callback(data["clans"] as Hashtable);
	}
}
