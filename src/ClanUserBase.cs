/*
 * Per-member clan record built from server json. It holds identity, post, rank, troop counters,
 * premium and online times, the troops donated to this user, and a capped record of donations this
 * user has sent. process_local_donate_unit updates the sender's side of a donation locally.
 * update_info_from_server copies server fields onto an existing instance and leaves the local
 * donation records alone. current_capacity sums donated unit sizes and feeds the clan hall's
 * capacity checks.
 */
using System.Collections;
using System.Collections.Generic;

public class ClanUserBase 
{
    /// <summary>
    /// The numeric values are the post codes; Enum.Parse in from_json_data accepts either the name
    /// or the number.
    /// </summary>
    public enum clan_posts
    {
        member = 1,
        officer = 2,
        master = 3
    }

    private int _id;
    private string _user_id;
    private string _name;
    private int _clan_id;
    private int _request;
    private int _request_time;
    private int _defeat_time;
    private int _user_rank;
    private int _troops_sent;
    private int _troops_recieved;
    private clan_posts _post;
    private string _clan_name;
    private int _level;
    private int _premium_end_time;
    private int _online_time;
    private int _clan_icon;
    private List<DonateData> _donate_data;
    private Hashtable _donation_data_sent;
    
    //-------
    // options neccessary for AI
    public bool fake_attack_used = false;
    //-------

    public ClanUserBase()
    {
    }

    public int ClanId
    {
        get 
        {
            return _clan_id;
        }
        set
        {
            _clan_id = value;
        }
    }

    public int DefeatTime
    {
        get { return _defeat_time; }
    }

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    public string display_name
    {
        // Premium members get their name coloured by PremiumAccountManager.
        get { return HasPremium ? Singleton<PremiumAccountManager>.Instance.add_premium_color(Name) : Name; }
    }

    public string Post
    {
        get 
        {
            // Post builds a key from the enum name, such as "clan_officer".
            return "clan_" + _post;
        }
    }

    public clan_posts PostValue
    {
        get { return _post; }
    }

    public int TroopsRecieved
    {
        get { return _troops_recieved; }
        set { _troops_recieved = value; }
    }

    public int TroopsSent
    {
        get { return _troops_sent; }
        set { _troops_sent = value; }
    }

    public string UserId
    {
        get { return _user_id; }
    }

    public int UserRank
    {
        get { return _user_rank; }
    }

    public int Request
    {
        get { return _request; }
    }

    public List<DonateData> donate_data
    {
        get { return _donate_data; }
    }

    public void clear_donate()
    {
        _donate_data.Clear();
    }

    public int clan_icon
    {
        get { return _clan_icon; }
    }

    public string ClanName
    {
        get { return _clan_name; }
    }

    public int Level
    {
        get { return _level; }
    }

    public bool HasPremium
    {
        // Premium counts only while its end time is after the current server time.
        get { return _premium_end_time > Config.scene.server_time; }
    }

    public int premium_end_time
    {
        get { return _premium_end_time; }
        set { _premium_end_time = value; }
    }

    public static ClanUserBase from_json_data(Hashtable data)
    {
        ClanUserBase member = new ClanUserBase();
        member._user_id = data["user_id"].ToString();
        // Numeric fields use TryParse, so non-numeric text leaves them at 0.
        int.TryParse(data["clan_id"].ToString(), out member._clan_id);
        int.TryParse(data["user_rank"].ToString(), out member._user_rank);
        int.TryParse(data["request"].ToString(), out member._request);
        int.TryParse(data["troops_send"].ToString(), out member._troops_sent);
        int.TryParse(data["troops_recieved"].ToString(), out member._troops_recieved);
        int.TryParse(data["level"].ToString(), out member._level);
        // A null defeat_time is stored as 0.
        if (data["defeat_time"] != null)
        {
            int.TryParse(data["defeat_time"].ToString(), out member._defeat_time);
        }
        else
        {
            member._defeat_time = 0;
        }
        
        if (data.ContainsKey("icon") && data["icon"] != null)
        {
            int.TryParse(data["icon"].ToString(), out member._clan_icon);
        }
        
        // clan_name falls back to an empty string, so parsed members do not carry a null ClanName.
        if (data.ContainsKey("clan_name") && data["clan_name"] != null)
        {
            member._clan_name = data["clan_name"].ToString();
        }
        else
        {
            member._clan_name = string.Empty;
        }

        if (data.ContainsKey("premium_time"))
        {
            int.TryParse(data["premium_time"].ToString(), out member._premium_end_time);
        }
        
        // A parsed member always gets a list, empty when donate_data is missing or blank, so
        // clear_donate and current_capacity can iterate it.
        var donate_data = new List<DonateData>();
        if (!string.IsNullOrEmpty(data["donate_data"] as string))
        {
            string[] donate_data_split = (data["donate_data"] as string).Split(',');

            foreach (string donate in donate_data_split)
            {
                // Each entry becomes one DonateData with count 1, and the sender is empty when
                // only two parts are given; e.g. "12:3" gives item 12 at level 3 before DonateData
                // caps the level.
                string[] d = donate.Split(':');
                // <id>:<level> or <id>:<level>:<sender>
                var donate_data_item = new DonateData(System.Int32.Parse(d[0]), System.Int32.Parse(d[1]), 1, d.Length <= 2 ? string.Empty : d[2]);
                donate_data.Add(donate_data_item);
            }
        }
        member._donate_data = donate_data;
        
        // A null user_name becomes "noname".
        member._name = data["user_name"] == null ? "noname" : data["user_name"].ToString();
	    member._post = (clan_posts)System.Enum.Parse(typeof(clan_posts), data["post"].ToString());
        if (data.ContainsKey("donate_data_sent") && data["donate_data_sent"] != null)
        {
            // donate_data_sent arrives as a JSON string and is parsed into a Hashtable keyed by
            // donation id.
            member._donation_data_sent = MiniJsonExtensions.hashtableFromJson(data["donate_data_sent"] as string);
        }
        if (data.ContainsKey("online_time"))
        {
            member._online_time = int.Parse(data["online_time"].ToString());
        }
        
        return member;
    }

    public void add_donated_unit(int item_id, int level, string user_name)
    {
        _donate_data.Add(new DonateData(item_id, level, 1, user_name));
    }

    public int current_capacity
    {
        get 
        {
            int cap = 0;
            foreach (DonateData troops in _donate_data)
            {
                // Each entry is counted by its unit class size, ignoring count; e.g. two donated
                // units of size 5 give 10.
                cap += DataListBase<ObjectsList, Baseclass>.get_by_id(troops.item_id).size;
            }
            return cap;
        }
    }

    public Hashtable donation_data_sent
    {
        get { return _donation_data_sent; }
    }

    public int online_time
    {
        get { return _online_time; }
        set { _online_time = value; }
    }

    public bool is_online
    {
        // A member is online when the last online time is within SharedConfig.player_online_time
        // of server time.
        get { return Config.scene.server_time - _online_time < SharedConfig.player_online_time; }
    }

    public Hashtable process_local_donate_unit(Hashtable json, RequestData request_data)
    {
        // Runs for the sending user: it raises troops sent, records the unit in
        // _donation_data_sent under the donation id and recipient, and returns the json unchanged.
        _troops_sent += 1;
        int donation_id = (int)request_data.data["donation_id"];
        int item_id = (int)request_data.data["item_id"];
        int level = (int)request_data.data["level"];
        string userId = request_data.data["second_user_id"] as string;

        var info = ClanInfoManager.get_clan_info(_clan_id);
        // The recipient is looked up in the clan info so their name can be stored with a new
        // donation record.
        ClanUserBase user = !info.Members.ContainsKey(userId) ? null : info.Members[userId];

        int found = -1;
        int min_id = -1;


        if (_donation_data_sent != null)
        {
            int old_recorded_donation_time = int.MaxValue;
            foreach (DictionaryEntry p in _donation_data_sent)
            {
                var donation = p.Value as Hashtable;
                var id = int.Parse(p.Key.ToString());
                var uid = donation["uid"] as string;
                // A matching donation id and recipient stops the scan; otherwise the loop keeps
                // track of the entry with the earliest time as the one to evict.
                if (id == donation_id && userId == uid)
                {
                    found = id;
                    break;
                }
                
                var time = (int)donation["time"];
                if (old_recorded_donation_time > time)
                {
                    old_recorded_donation_time = time;
                    min_id = id;
                }
            }
            
            if (found == -1)
            {
                // A new donation evicts the oldest record once the store holds
                // SharedConfig.max_donation_sends_stored entries.
                if (_donation_data_sent.Count >= SharedConfig.max_donation_sends_stored)
                {
                    _donation_data_sent.Remove(min_id.ToString());
                }

                _donation_data_sent[donation_id.ToString()] = new Hashtable
                {
                    {"time", Config.scene.server_time},
                    {"uid", userId},
                    {"uname", user.Name}, 
                    {"units", new ArrayList {new Hashtable {{"id", item_id}, {"lvl", level}}}}
                };
            }
            else
            {
                // Further units for the same donation are added to its units list instead of
                // creating a new record.
                var donation = _donation_data_sent[found.ToString()] as Hashtable;
                var units = donation["units"] as ArrayList;
                units.Add(new Hashtable {{"id", item_id}, {"lvl", level}});
            }
        }
        else 
        {
            // The first send creates the store with a single record.
            _donation_data_sent = new Hashtable {
                {donation_id.ToString(), new Hashtable {
                    {"time", Config.scene.server_time},
                    {"uid", userId},
                    {"uname", user.Name}, 
                    {"units", new ArrayList {new Hashtable {{"id", item_id}, {"lvl", level}}}}
                }}
            };
        }

        return json;
    }
    
	/// <summary>
	/// Copies the server-owned fields but not ids, clan name or icon, troops sent, donation lists
	/// or the AI flag, so local donation tracking survives a refresh.
	/// </summary>
	public void update_info_from_server(ClanUserBase source) 
	{
        _name = source._name; 
        _request = source._request;
        _request_time = source._request_time;
        _defeat_time = source._defeat_time;
        _user_rank = source._user_rank;
        _troops_recieved = source._troops_recieved;
        _post = source._post;
        _level = source._level;
        _premium_end_time = source._premium_end_time;
        _online_time = source._online_time;
	}
}
