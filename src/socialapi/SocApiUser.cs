/*
 * Profile data for one social network user: text fields that start out empty, the game's level,
 * clan and rating from the server, and a bit flag set. Helpers parse the birth year from two date
 * formats and reject placeholder photos.
 */
using UnityEngine;

namespace socialapi {
	public class SocApiUser {
		
		public const int FLAG_NONE = 0;
		public const int FLAG_ASKED = 1 << 0; //1
		public const int FLAG_GIFTED = 1 << 1; //2
		public const int FLAG_OPEN_MAP_SENDED = 1 << 2; //4
		/// <summary>
		/// Union of the three single-bit flags above.
		/// </summary>
		public const int FLAG_ALL = 7; //1 | 2 | 4
		public string db_id;
		public string network_id;
		public string first_name;
		public string last_name;
		public string server_name;
		public string photo;
		
		public int level;
		
		public string email;		
		public string sex;
		public const string FEMALE = "1";
		public const string MALE = "2";
		public string bdate;
		public string country;

		public int clan_id;
		public int clan_icon;
		public string clan_name;
		public int rating;

		public int flag;
		
		public SocApiUser () {
			// Ids start as "0" rather than empty.
			db_id = "0";
			network_id = "0";
			first_name = string.Empty;
			last_name = string.Empty;
			photo = string.Empty;
			level = 0;
			
			email = string.Empty;			
			sex = string.Empty;
			bdate = string.Empty;
			country = string.Empty;
			clan_id = 0;
			clan_icon = 0;
			clan_name = string.Empty;
			rating = 0;
			flag = FLAG_NONE;
		}
		
		/// <summary>
		/// Copies profile fields only; ids, level, clan, rating and flags are kept.
		/// </summary>
		public void CopyFrom( SocApiUser user ) {
			first_name = user.first_name;
			last_name = user.last_name;
			email = user.email;
			sex = user.sex;
			bdate = user.bdate;
			country = user.country;
			photo = user.photo;
		}
		
		/// <summary>
		/// "1990-05-01" gives "1990" and "01.05.1990" gives "1990". An empty or unrecognised date
		/// gives "9999".
		/// </summary>
		public string birthYear() {
			if (bdate == null || bdate.Length == 0) {
				return "9999";
			}
			string[] tmp = bdate.Split ('-');
			if (tmp.Length == 3 && tmp [0].Length == 4) {
				return tmp [0];
			}
			tmp = bdate.Split ('.');
			if (tmp.Length == 3 && tmp [2].Length == 4) {
				return tmp [2];
			}
			return "9999";
		}

		/// <summary>
		/// Level is non-zero only after server data has set it.
		/// </summary>
		public bool registed{get{ return level != 0; }}

		public  void addFlag (int flag){
			this.flag |= flag;
		}

		/// <summary>
		/// True when any bit of the given mask is set, so hasFlag(FLAG_ALL) is true if at least one
		/// flag is present.
		/// </summary>
		public bool hasFlag (int flag){
			return (this.flag & flag) != FLAG_NONE;
		}
		
		public bool is_photo_valid() {
			// An empty photo and known placeholder image names both count as invalid.
			return !string.IsNullOrEmpty(photo)
				&& photo.IndexOf("camera_a.gif") == -1
				&& photo.IndexOf("stub_50x50.gif") == -1;
		}

		public int age{
			// Current year minus birth year; when the year falls back to 9999, the result is
			// negative.
			get {
				int birth_year = int.Parse (birthYear ());
				int current_year =  System.DateTime.Now.Year;
				int current_age = current_year - birth_year;
				return current_age;
			}
		}
	}
	
}
