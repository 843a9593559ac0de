/*
 * Keeps the social network's full friend list in static state and finds out which of those friends
 * are not in FriendsAppList. Lookups go by network id or by database id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using socialapi;

namespace socialapi{
	public class FriendsAllList 
	{
		private static List<SocApiUser > _allFriends;
		private static List<SocApiUser > _notAppFriends;
		
		public static List<SocApiUser > allFriends{
			get{ return _allFriends;  }
			set{ _allFriends = value;  }
		}
		
		/// <summary>
		/// Built on first read and then cached. Later changes to either friend list don't refresh
		/// it, and a null all-friends list at that point throws.
		/// </summary>
		public static List<SocApiUser > notAppFriends{
			get{ 
				if (_notAppFriends == null) {
					_notAppFriends = new List<SocApiUser > ();
					for (int i = 0; i< _allFriends.Count; i++){
						if ( !FriendsAppList.issetFriendById(_allFriends[i].network_id) ) {
							_notAppFriends.Add (_allFriends[i]);
						}
					}
				}
				
				
				return _notAppFriends;				
			}
		}
		
		public static List<string> notAppFriendsIds(){
			List<SocApiUser > users = notAppFriends;
			List<string> ids = new List<string> ();
			for(int i = 0; i < users.Count; i++){
				ids.Add (users[i].network_id );
			}
			
			return ids;
		}
		
		public static List<SocApiUser > getRandomNotAppFriends (int count){
			List<SocApiUser > array = new List<SocApiUser>();							
			int rnd_index = 0;
			
			List<SocApiUser > _not_app_friends = notAppFriends;
			
			// Random picks happen only when count is at most Count minus 2. For example, with 5
			// candidates, count 3 picks 3 distinct users, retrying duplicates, while count 4
			// returns the whole cached list itself.
			if( _not_app_friends.Count > 0 &&  count < _not_app_friends.Count - 1 ){
				while(count > 0) {
					rnd_index = UnityEngine.Random.Range(0, _not_app_friends.Count);
					
					if( array.IndexOf(_not_app_friends[rnd_index]) == -1 ) {
						array.Add(_not_app_friends[rnd_index]);
						count--;
					}
				}	
			}else{
				array = _not_app_friends;
			}
			return array;
		}
		
		public static SocApiUser getFriendById (string userNetworkId){		
			// Linear search that returns the first match by network id.
			foreach (SocApiUser user in _allFriends) {
				if (user.network_id == userNetworkId)
					return user;
			}		
			return null;
		}
		
		/// <summary>
		/// Matches on db_id, which load_server_info fills in from server records.
		/// </summary>
		public static bool issetFriendByUserDBId (string userDBId){		
			return _allFriends != null && _allFriends.Find (delegate(SocApiUser user) {
				return user.db_id == userDBId;
			})  != null;
		}
		

		public static SocApiUser getFriendByDBID( string db_id) {
			return _allFriends == null ? null : _allFriends.Find( delegate( SocApiUser  user ) { return ( user.db_id == db_id ); } );
		}
		
	}

		
}
