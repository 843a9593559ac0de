/*
 * Holds one clan's item data and its members keyed by user id, built from server json and patched
 * by later member updates. A clan marked deleted loads with no members.
 */
using System.Collections;
using System.Collections.Generic;

public class ClanInfoBase 
{
    private ClanItemBase _clan;
    private Dictionary<string, ClanUserBase> _members;
    private int _receive_time;

    public ClanInfoBase()
    {
        _members = new Dictionary<string, ClanUserBase>();
    }

    public Dictionary<string, ClanUserBase> Members
    {
        get { return _members; }
    }
    
    public ClanItemBase Clan
    {
        get { return _clan; }
    }

    public static ClanInfoBase from_json_data(Hashtable data)
    {
        ClanInfoBase clan = new ClanInfoBase();
        clan._clan = ClanItemBase.from_json_data(data["clan"] as Hashtable);
        // Members are read only for clans not marked deleted, since a deleted ClanItemBase carries
        // just its id.
        if (!clan.Clan.IsDeleted) 
        {
            ArrayList members = data["clan_members"] as ArrayList;
            foreach (Hashtable member_data in members)
            {
                var member = ClanUserBase.from_json_data(member_data);
                // Dictionary.Add throws if the json repeats a user id.
                clan._members.Add(member.UserId, member);
            }
        }
        return clan;
    }

    public string LeaderId
    {
        get
        {
            // Returns the first member found with the master post, or an empty string when there
            // is none; dictionary order decides if several qualify.
            foreach (KeyValuePair<string, ClanUserBase> p in Members)
            {
                ClanUserBase user = p.Value;
                if (user.PostValue == ClanUserBase.clan_posts.master)
                {
                    return user.UserId;
                }
            }
            return string.Empty;
        }
    }

    public static void invite_to_clan(string user_id_to_invite)
    {
        Config.request_queue.add_queued_command("invite_to_clan", new Hashtable
        {
            {"second_user_id", user_id_to_invite}
        });
    }

    public void update_clan_member(Hashtable user)
    {
        var member = ClanUserBase.from_json_data(user);
        // Assigning through the indexer replaces an existing entry or adds a new one.
        _members[member.UserId] = member;
    }

    public void update_clan_member_online_time(string user_id, int time)
    {
        if (_members.ContainsKey(user_id))
        {
            // Online time only moves forward; an older timestamp is ignored.
            if (_members[user_id].online_time < time)
            {
                _members[user_id].online_time = time;
            }
        }
    }

    public void delete_member(string user_id)
    {
        _members.Remove(user_id);
    }

    public int receive_time
    {
        get { return _receive_time; }
        set { _receive_time = value; }
    }

    public Hashtable process_local_donate_unit(Hashtable json, RequestData request_data)
    {
        string user_id = request_data.data["second_user_id"].ToString();
        // The recipient's received counter is raised here, while the local user's ClanUserBase
        // records the send and returns the json.
        if (_members.ContainsKey(user_id))
        {
            _members[user_id].TroopsRecieved += 1;
        }

        return _members[Config.app_user.user_id.ToString()].process_local_donate_unit(json, request_data);
    }
}
