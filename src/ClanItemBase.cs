/*
 * Clan summary parsed from server json: id, name, description, icon, type, member counts, score,
 * minimum rank, medals and update time. A record flagged as deleted keeps only its id, and every
 * property is read-only except Index.
 */
using System.Collections;

public class ClanItemBase 
{
    private int _id;
    private int _index;
    private int _icon;
    private string _name;
    private string _description;
    private string _type;
    private int _members_max;
    private int _members_cnt;
    private int _total_score;
    private int _min_rank;
    private int[][] medals;
    int update_time;
    bool is_deleted = false;

    public ClanItemBase()
    {
    }

    public int MinRank
    {
        get 
        {
            return _min_rank;
        }
    }

    public int Id
    {
        get
        {
            return _id;
        }
    }

    public string Description
    {
        get
        {
            return _description;
        }
    }

    public int Icon
    {
        get
        {
            return _icon;
        }
    }

    public int Index
    {
        get { return _index; }
        set { _index = value; }
    }

    public int MembersCnt
    {
        get { return _members_cnt; }
    }

    public int MembersMax
    {
        get { return _members_max; }
    }

    public string Name
    {
        get { return _name; }
    }

    public int TotalScore
    {
        get { return _total_score; }
    }

    public string Type 
    {
        // Type builds a localization key from the raw type, e.g. "open" gives "clan_type_open_2";
        // TypeValue returns the raw string.
        get { return "clan_type_" + _type + "_2";}
    }

    public string TypeValue
    {
        get
        {
            return _type;
        }
    }

    public int[][] Medals
    {
        get { return medals; }
    }

    public int UpdateTime
    {
        get
        {
            return update_time;
        }
    }

    public bool IsDeleted
    {
        get
        {
            return is_deleted;
        }
    }

    public static ClanItemBase from_json_data(Hashtable data)
    {
        ClanItemBase clan = new ClanItemBase();
        
        // TryParse leaves the field at 0 when the id text is not a number.
        int.TryParse(data["id"].ToString(), out clan._id);

        // A deleted clan returns right after the id, leaving name and the other fields null or 0.
        if (data.ContainsKey("is_deleted") && bool.Parse(data["is_deleted"].ToString()))
        {
            clan.is_deleted = true;
            return clan;
        }

        clan._name = data["name"].ToString();
        clan._description = data["description"].ToString();
        // The icon uses Int32.Parse, so unlike the TryParse counts below it throws on non-numeric
        // text.
        clan._icon = System.Int32.Parse(data["icon"].ToString());
        clan._type = data["type"].ToString();

        int.TryParse(data["max_members"].ToString(), out clan._members_max);
        int.TryParse(data["users_cnt"].ToString(), out clan._members_cnt);
        int.TryParse(data["score_sum"].ToString(), out clan._total_score);
        int.TryParse(data["min_rank"].ToString(), out clan._min_rank);

        if (data.ContainsKey("medals"))
        {
            // Medals arrive as comma-separated pairs of colon-separated integers, e.g. "3:1,5:2"
            // becomes {{3,1},{5,2}}; an empty string leaves medals null.
            string medals_str = data["medals"] as string;
            if (medals_str.Length > 0)
            {
                string[] medals_split = medals_str.Split(',');
                clan.medals = new int[medals_split.Length][];
                int i = 0;
                foreach (string medal in medals_split)
                {
                    string[] m = medal.Split(':');
                    clan.medals[i] = new int[2];
                    clan.medals[i][0] = int.Parse(m[0]);
                    clan.medals[i][1] = int.Parse(m[1]);
                    ++i;
                }
            }
        }

        // update_time is optional and stays 0 when absent.
        if (data.ContainsKey("update_time"))
        {
            clan.update_time = int.Parse(data["update_time"].ToString());
        }

        return clan;
    }
}
