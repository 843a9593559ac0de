/*
 * Holds one clan's tournament entry, filled from a server Hashtable by from_hash.
 */
using UnityEngine;
using System.Collections;

public class TournamentClan
{
        public TournamentClan()        {
        }

        public int Score { get; set; }

        public int Id { get; set; }

        public int MaxMembers { get; set; }

        public int Members { get; set; }

        public int ClanIcon { get; set; }

        public string Name { get; set; }

        public int Delta { get; set; }

        public int Place { get; set; }

	public int[][] Medals { get; set; }

        public void from_hash(Hashtable data)
        {
            // name, icon, max_members, clan_id and users_count are read without checks, so a
            // missing key throws when ToString is called on null.
            Name = data["name"].ToString();
            ClanIcon = int.Parse(data["icon"].ToString());
            MaxMembers = int.Parse(data["max_members"].ToString());
            Id = int.Parse(data["clan_id"].ToString());
            Members = int.Parse(data["users_count"].ToString());

            // position, rating and delta are optional; when absent the property keeps its previous
            // value.
            if (data.Contains("position"))
            {
                Place = int.Parse(data["position"].ToString());
            }

            if (data.Contains("rating"))
            {
                Score = int.Parse(data["rating"].ToString());
            }

            if (data.Contains("delta"))
            {
                Delta = int.Parse(data["delta"].ToString());
            }

	    // medals is a comma-separated list of colon pairs, e.g. "1:3,2:5" becomes {{1,3},{2,5}};
	    // an empty or non-string value leaves Medals unchanged.
	    if(data.ContainsKey("medals"))
	    {
		string str = data["medals"] as string;
		
		if(!string.IsNullOrEmpty(str))
		{
			string[] all = str.Split(',');
			Medals = new int[all.Length][];
			
			int i = 0;
			foreach(string med in all)
			{
				string[] tmp = med.Split(':');
				Medals[i] = new int[2];
				Medals[i][0] = int.Parse(tmp[0]);
				Medals[i][1] = int.Parse(tmp[1]);
				++i;
			}
		}
	    }
        }
}
