/*
 * Holds one entry of an attack list, parsed from a server Hashtable: counters, the opponent's
 * profile, and replay info, exposed through read-only properties. from_json_data creates an
 * instance and fills it through from_hash, and no property means anything before that call. Some
 * properties derive their values. Premium state and the coloured name come from the opponent's
 * premium time compared with server time. The revenge limit comes from the local user's premium
 * state. The training or attack kind comes from the flag code.
 */
using System;
using System.Collections;
using UnityEngine;

public class AttackListItemBase {

	//in
	private int          _money;
	private int          _buildings;
	private int          _dbId;
	private string       _units;
	private int          _success;
    private string       _title;
    private int          _end_time;
    private int          _pvp_points;
    private string       _attacker_clan_name;
    private int          _attacker_clan_icon;
    private string       _attacker_network_id;
    private int          _attacker_clan_id;
    private int          _flag;
    private int _stars;
    private int _level;
    private int _rating;
    private int _revenged;
	private int          _premium_time;
	private string       _replay_hash;

	/// <summary>
	/// A value of 1 means the replay is shared; IsShared maps this to and from a bool.
	/// </summary>
	private int          _shared_replay = 0;

	public AttackListItemBase()
	{
	}

	public bool IsShared
	{
		get
		{
			return (_shared_replay == 1);
		}

		set
		{
			_shared_replay = value ? 1 : 0;
		}
	}
		

	public int  Buildings
	{
		get 
		{
			return _buildings;
		}
	}

	public bool Revenged
	{
		get
		{
            // The limit depends on the local app user's premium status, not the opponent's.
            // Revenged becomes true once the count reaches that limit.
            int max_revenged = Config.app_user.premium_active ? SharedConfig.premium_allowed_times_to_revenge : SharedConfig.normal_allowed_times_to_revenge;
			return (_revenged >= max_revenged);
		}
	}

	public bool HasReplay
	{
		get
		{
			// A null or empty hash means there is no replay; ReplayFilename returns the hash
			// itself.
			return !string.IsNullOrEmpty(_replay_hash);
		}
	}

	public string ReplayFilename
	{
		get
		{
			return _replay_hash;
		}
	}
	
	public int Money
	{
		get 
		{
			return _money;
		}
	}

	public int DbId
	{
		get 
		{
			return _dbId;
		}
	}

	public int Success
	{
		get 
		{
			return _success;
		}
	}
	
	public string display_name
	{
		get
		{
			return premium_active ? Singleton<PremiumAccountManager>.Instance.add_premium_color(_title) : _title;
		}
	}

	public bool premium_active
	{
		get
		{
			// Compares the opponent's premium_time from from_hash with the current server time; a
			// missing value stays 0.
			return _premium_time > Config.scene.server_time;
		}
	}

	public string Units
	{
		get
		{
			return _units;
		}
	}

    public int EndTime
    {
        get
        {
            return _end_time;
        }
    }

    public int PvpPoints
    {
        get
        {
            return _pvp_points;
        }
    }

    public int ClanIcon
    {
        get
        {
            return _attacker_clan_icon;
        }
    }

    public string ClanName
    {
        get
        {
            return _attacker_clan_name;
        }
    }

    public string AttackerNetworkId
    {
        get
        {
            return _attacker_network_id;
        }
    }

    public int AttackerClanId
    {
        get
        {
            return _attacker_clan_id;
        }
    }

    public int Flag
    {
        get { return _flag; }
        set { _flag = value; }
    }

    public int Rating
    {
        get { return _rating; }
    }

    public int Stars
    {
        get { return _stars; }
    }

    public int Level
    {
        get { return _level; }
    }

    /// <summary>
    /// Flag 3 counts as both training and attack, 4 as training only, and 2 as attack only.
    /// </summary>
    public bool IsTraining { get { return _flag == 4 || _flag == 3; } }
    public bool IsAttack { get { return _flag == 2 || _flag == 3; } }

    public void from_hash(Hashtable data)
    {
        // Hashtable indexing returns null for a missing key, so "units" and "replay" must be
        // present or ToString throws.
        _units = data["units"].ToString();
        _money = RtsHash.get_parse_int(data, "stolen_money");
        _dbId = RtsHash.get_parse_int(data, "id");
        _buildings = RtsHash.get_parse_int(data, "destroyed");
        _success = RtsHash.get_parse_int(data, "success");
        _end_time = RtsHash.get_parse_int(data, "end_time");
        _flag = RtsHash.get_parse_int(data, "flag");
        
        _stars = RtsHash.get_parse_int(data, "stars");
        _rating = RtsHash.get_parse_int(data, "rating");
        _revenged = RtsHash.get_parse_int(data, "revenged");
		_shared_replay = RtsHash.get_parse_int(data, "shared_replay");
		
        _replay_hash = data["replay"].ToString();

        // Without an opponent table, none of the opponent fields below are set.
        Hashtable user = data["opponent"] as Hashtable;
        if (user != null)
        {
            // Missing fields fall back to "Noname", rating 0, level 1 and an empty clan name.
            // int.Parse throws on values that aren't numbers.
            if(user.Contains("name") && user["name"] != null)
            {
                _title = user["name"].ToString();
            }
            else
            {
                _title = "Noname";
            }

            if (user.Contains("rating"))
            {
                _pvp_points = int.Parse(user["rating"].ToString());
            }
            else
            {
                _pvp_points = 0;
            }

            if (user.Contains("level"))
            {
                _level = int.Parse(user["level"].ToString());
            }
            else
            {
                _level = 1;
            }

            if (user.Contains("clan_name"))
            {
                _attacker_clan_name = user["clan_name"].ToString();
            }
            else
            {
                _attacker_clan_name = string.Empty;
            }

            // Clan icon, clan id and user id have no fallback, so a missing key keeps the previous
            // value (0 or null on a new instance).
            if (user.Contains("clan_icon"))
            {
                _attacker_clan_icon = int.Parse(user["clan_icon"].ToString());
            }

            if (user.Contains("clan_id"))
            {
                _attacker_clan_id = int.Parse(user["clan_id"].ToString());
            }

            if (user.Contains("user_id"))
            {
                _attacker_network_id = user["user_id"].ToString();
            }
	
	    	// TryParse stores 0 when the value does not parse, which counts the same as no premium
	    	// time.
	    	int.TryParse(RtsHash.get_string(user, "premium_time", "0"), out _premium_time);
        }
    }

    /// <summary>
    /// Builds an item directly from one parsed entry.
    /// </summary>
    public static AttackListItemBase from_json_data(Hashtable data)
    {
        AttackListItemBase item = new AttackListItemBase();
        item.from_hash(data);

        return item;
    }
}
