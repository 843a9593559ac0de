/*
 * Keeps the network ids of friends who use the app, a cursor for walking them in order, and a flag
 * for server data loaded. reset rebuilds the id list so only ids also found in FriendsAllList
 * remain. load_server_info copies server fields onto the matching SocApiUser objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using socialapi;

namespace socialapi {
	public class FriendsAppList{
		
		private static List<string> _appFriends;
		private static int _index;

		private static bool _loaded;
		
		/// <summary>
		/// Creating an instance resets the shared static state.
		/// </summary>
		public FriendsAppList (){
			_appFriends = new List<string> ();
			reset ();
		}
		
		public static void reset() {
			_index = -1;
			sortByLevel();
		}
		
		/// <summary>
		/// Despite its name, this keeps the stored order and only drops ids with no entry in the
		/// all-friends list. A null list becomes an empty one.
		/// </summary>
		private static void sortByLevel(){
			List<SocApiUser > temp = createTempArray ();
			
			if (temp != null) {
				_appFriends = new List<string> ();
				foreach(SocApiUser f in temp){
					_appFriends.Add ( f.network_id );
				}
			}
		}
		
		private static List<SocApiUser > createTempArray(){
			List<SocApiUser > temp = new List<SocApiUser > ();
			if (_appFriends == null) {
				return temp;
			}
			foreach(string str in _appFriends){
				SocApiUser o = FriendsAllList.getFriendById ( str );
				if (o!=null) {
					temp.Add ( o );
				}			
			}
			return temp;
		}
		
		
		public static List<string> appFriends{
			get { return _appFriends; }
			set { 
				_appFriends = value; 
			}
		}
		
		public static bool issetFriendById (string userNetworkId){
			return _appFriends!=null ? (_appFriends.IndexOf (userNetworkId) < 0 ? false : true) : false;
		}
		
		/// <summary>
		/// The cursor starts at -1. With ids [a, b], calls return a, b, then an empty string, and
		/// that last call also resets the cursor so the walk starts over.
		/// </summary>
		public static string nextFriendId(){			
			_index++;
			if( _appFriends != null && _index < _appFriends.Count ){
				return _appFriends[_index];
			}
			reset ();
			return string.Empty;
		}
		
		public static bool hasNextFriend(){
			return ( (_index + 1) < (_appFriends.Count) );
		}
		
		private static string friend_name_check (Hashtable friend){
			string temp = string.Empty;
			if (friend [@"name"] != null && Config.scene != null) {
				// Premium friends get their name wrapped in colour tags while premium_time is
				// later than server time.
				if ((int)friend [@"premium_time"] > Config.scene.server_time) {
					temp += @"[FFCC66]" + friend [@"name"].ToString() + "[-]";
				} else {
					temp = friend [@"name"].ToString();
				}
			} else {
				temp = @"Nonanme";
			}
			
			return temp;
		}
		
		
		public static void reset_loaded() {
			_loaded = false;
		}
		
		public static void load_server_info(ArrayList array) {
			_loaded = true;
			foreach (Hashtable user in array) {
				string db_id = user ["user_id"].ToString ();
				string soc_id = RtsHash.get_string ( user, "soc_id", db_id );				
				// Only records whose soc_id is in the app list and also in the all-friends list
				// are updated. Numeric fields go through int.Parse, which throws on non-numeric
				// text.
				if (issetFriendById ( soc_id ) ){
					SocApiUser f = FriendsAllList.getFriendById ( soc_id );					
					if (f != null) {
						f.level = int.Parse (user ["level"].ToString ());
						f.server_name = user ["name"] == null ? "Noname" : user ["name"].ToString();
						f.clan_id = int.Parse (user ["clan_id"].ToString ());
						f.rating = int.Parse (user ["rating"].ToString ());
						f.db_id = db_id;
						if (f.clan_id > 0 && user.ContainsKey ("clan_name")) {
							f.clan_name = user ["clan_name"].ToString();
							f.clan_icon = int.Parse (user ["clan_icon"].ToString ());
						}
						if (user.ContainsKey ("gift_time")) {
							int gift_day = int.Parse (user ["gift_time"].ToString ());
							// Gift times are compared as whole days since time zero. For example,
							// server_time 172800 gives day 2, and gift_time 190000 also gives day
							// 2, so the friend gets FLAG_GIFTED.
							int today = Config.scene.server_time / (24 * 3600);
							int _gift_day = gift_day / (24 * 3600);
							if (_gift_day >= today) {
								f.addFlag (SocApiUser.FLAG_GIFTED);	
							}
						}
					} else {
						Debug.Log ("lost friend:" + db_id);
					}
				}
			}
			
		}
		
		public static string toStr(){
			return string.Join( @",",_appFriends.ToArray() );
		}

		public static List<SocApiUser> getFullFriendsInfo() {
			List<SocApiUser> ret_arr = new List<SocApiUser>();
			foreach(string str in _appFriends){
				SocApiUser o = FriendsAllList.getFriendById ( str );
				if (o!=null) {
					ret_arr.Add ( o );
				}			
			}
			return ret_arr;
		}

		public static bool loaded {
			get {return _loaded;}
		}
	}
}
