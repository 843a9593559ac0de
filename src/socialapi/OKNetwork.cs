/*
 * Adapts a browser-hosted social platform, reached through FAPIWrapper and JavaScript calls, to
 * the SocApiNetwork interface that the game uses. The constructor reads session data from the
 * page's flash vars, and every REST call is built by GetRequest: base parameters are added, an MD5
 * signature is made over them, and they are turned into a query URL that is sent through
 * _fapiWrapper.Api with success and failure callbacks. Dialog results (payment, permissions,
 * notifications, publish confirmation) come back as "fapiCallback" events and are handled by
 * FAPICallbackHandler and StreamPublishHandler. Pending work between a dialog call and its event
 * is kept in fields such as _temp_status_string, _current_request_delegate, currentOrderItem and
 * the static _publishRequestParams.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using socialapi.Ok;

namespace socialapi
{
	public class OKNetwork : SocApiNetwork
	{

		//"variables"
		const string ApiMethodGetUsersProfiles = "users.getInfo";
		const string ApiMethodGetAppFriends = "friends.getAppUsers";
		const string ApiMethodGetFriends = "friends.get";
		const string ApiMethodStreamPublish = "stream.publish";

		const string ApiMethodGetAlbums = "photos.getAlbums";
		const string ApiMethodCreateAlbum = "photos.createAlbum";
		const string ApiMethodGetUserGroups = "group.getUserGroupsByIds";
		const string ApiMethodGetUserSettings = "users.getSettings";
		const string ApiMethodHasAppPermission = "users.hasAppPermission";
		const string ApiMethodSetUserStatus = "users.setStatus";
		const string ApiMethodShareLink = "share.addLink";
		const string PERMISION_SET_STATUS = "SET_STATUS";

		const string PERMISION_PHOTO_CONTENT = "PHOTO_CONTENT ";
		const string PERMISION_PUBLISH_TO_STREAM = "PUBLISH_TO_STREAM";
		const string PERMISION_MESSAGING = "MESSAGING ";

		const string ApiVersion = "2.0";
		const string ResponseFormat = "JSON";

		const string ImgUrl = "http://mb.static.example/atlantida/assets/ok/image/";

		/// <summary>
		/// Signed stream.publish parameters kept by sendNoticeOnWall until StreamPublishHandler
		/// sees the confirmation; it is static, so all instances share it.
		/// </summary>
		static Hashtable _publishRequestParams;
		
		string _viewerId;
		string _userUid;
		string _appKey;
		string _sessionKey;
		string _sessionSecretKey;
		string _okApiURL;

		/// <summary>
		/// Every friend id from the last successful getAllFriends call; GetNotAppFriendsIds reads
		/// it and gets an empty list until then.
		/// </summary>
		List<string> _allFriendIds;

		FAPIWrapper _fapiWrapper;
		Hashtable _flashVars;

		SocApiUser 	_soc_user;
		string 	_unique_post_tag;
		string 	_unique_invite_tag;
		string 	_unique_notify_tag;
		string	_ad;
		string 	_refplace;
		string 	_referrer = string.Empty;
		string _temp_status_string;
		/// <summary>
		/// Placeholder users built by getAllFriends; getProfilesParticaly fills them in place with
		/// CopyFrom.
		/// </summary>
		List<SocApiUser> _friendlist;
		
		bool 	_has_status_permission;
		/// <summary>
		/// Set by sendRequest and used once by the "showNotification" branch of
		/// FAPICallbackHandler.
		/// </summary>
		SocApiUserListDelegate _current_request_delegate;
		
		/// <summary>
		/// flashVars must hold application_key, session_key, session_secret_key, logged_user_id,
		/// api_server and apiconnection, because each is read with ToString without a check. The
		/// request base URL is api_server followed by "fb.do?", and ParseParamsToRequest appends
		/// the sorted query to it.
		/// </summary>
		public OKNetwork( Hashtable flashVars ) : base()
		{
			_flashVars = flashVars;
		    _appKey = _flashVars["application_key"].ToString();
		    _sessionKey = _flashVars["session_key"].ToString();
		    _sessionSecretKey = _flashVars["session_secret_key"].ToString();
		    _viewerId = _flashVars["logged_user_id"].ToString();

			_okApiURL = _flashVars["api_server"].ToString() + "fb.do?";

			if( _flashVars.ContainsKey("referer") ) {
				_referrer = _flashVars["referer"].ToString();
			}
			
			_fapiWrapper = FAPIWrapper.Instance;
		    _fapiWrapper.init_api(_flashVars["apiconnection"].ToString());

			// Both handlers are registered for "fapiCallback", so every dialog result goes to each
			// of them and each one filters by method name.
			_publishRequestParams = new Hashtable();

			_allFriendIds = new List<string>();

		    _fapiWrapper.AddEventListener("fapiConnected", FAPIConnectedHandler);

			_fapiWrapper.AddEventListener("fapiCallback", FAPICallbackHandler);
			_fapiWrapper.AddEventListener("fapiCallback", StreamPublishHandler);

			// custom_args is a query string. When both ad and adv_id are present, adv_id wins
			// because it is read second.
			if( _flashVars.ContainsKey("custom_args") ) {
				Hashtable parms = make_params_hash_from_query(_flashVars["custom_args"].ToString());
				if( parms.ContainsKey("ad") ) {
					_ad = parms["ad"].ToString();
				}
				if( parms.ContainsKey("adv_id") ) {
					_ad = parms["adv_id"].ToString();
				}
				if( parms.ContainsKey("unique_post_tag") ) {
					_unique_post_tag = parms["unique_post_tag"].ToString();
				}
				if( parms.ContainsKey("unique_invite_tag") ) {
					_unique_invite_tag = parms["unique_invite_tag"].ToString();
				}
				if( parms.ContainsKey("unique_notify_tag") ) {
					_unique_notify_tag = parms["unique_notify_tag"].ToString();
				}
			}
			if( _flashVars.ContainsKey("refplace") ) {
				_refplace = _flashVars["refplace"].ToString();

				// When the page gives no tag for the matching entry point, a tag is made from the
				// first 16 characters of the MD5 of referer. These cases read referer from
				// flashVars directly, so they rely on it being present.
				switch (_refplace)
				{
				case "friend_feed":
				{
					if( string.IsNullOrEmpty(_unique_post_tag) ) {
						_unique_post_tag = MD5Wrapper.Md5Sum(_flashVars["referer"].ToString()).Substring(0,16);
					}
					break;
				}
				case "friend_invitation":
				{
					if( string.IsNullOrEmpty(_unique_invite_tag) ) {
						_unique_invite_tag = MD5Wrapper.Md5Sum(_flashVars["referer"].ToString()).Substring(0,16);
					}
					break;
				}
				}

			}
		}
		public void on_init()
		{
		}
		
		/// <summary>
		/// Splits on '&amp;' and then on '='. Pieces with no '=' are skipped, a value is the text
		/// between the first and any second '=', and a repeated key keeps its last value. For
		/// example, "ad=5&amp;x&amp;ad=7" gives {ad: "7"}.
		/// </summary>
		private Hashtable make_params_hash_from_query(string query_string)
		{
			Hashtable table = new Hashtable();
			foreach( string p in query_string.Split('&') ) {
				string[] pp = p.Split('=');
				if( pp.Length > 1 ) {
					table[pp[0]] = pp[1];
				}
			}
			return table;
		}
		
		private void FAPICallbackHandler(SimpleEvent simpleEvent)
		{
			var fapiEvent = (FAPIEvent)simpleEvent;
			RtsDebug.Log ("ODNODKLASSNIKI", "callback method: " + fapiEvent.Method + "; result: " + fapiEvent.Result + "; data: " + fapiEvent.Data.ToString(), null);
			List<SocApiUser> _user_list;
			switch (fapiEvent.Method)
			{
			case "showPayment":
			{
				onOrderSuccess(fapiEvent.Result == "ok");
				break;
			}
			// On success, a status that setStatus held back while permission was missing is sent
			// now and then cleared.
			case "showPermissions":
			{
				if( fapiEvent.Result == "ok" ) {
					_has_status_permission = true;
					if( !string.IsNullOrEmpty(_temp_status_string) ) {
						setStatus(_temp_status_string);
						_temp_status_string = null;
					}
				}
				break;
			}
			case "showInvite":
			{
				if( fapiEvent.Result == "ok" ) {
				}
				break;
			}
			case "showConfirmation":
			{
				if( fapiEvent.Result == "ok" ) {
				}
				break;
			}
			// Data is a comma-separated list of chosen user ids. Ids that FriendsAllList does not
			// know are dropped, the delegate is called only if at least one user matched, and it
			// is cleared after any "ok" result so it runs at most once per sendRequest.
			case "showNotification":
			{
				if (_current_request_delegate != null && fapiEvent.Result == "ok")
				{
					_user_list = new List<SocApiUser>();
					string[] user_ids = fapiEvent.Data.ToString().Split(new [] {','});
					foreach (string user_id in user_ids)
					{
						SocApiUser _user = FriendsAllList.getFriendById(user_id);
						if (_user != null)
						{
							_user_list.Add(_user);
						}
					}
					if (_user_list.Count > 0)
					{
						_current_request_delegate(_user_list);
					}
					_current_request_delegate = null;
				}
				break;
			}
			}
		}

		Hashtable currentOrderItem;

		/// <summary>
		/// Calls the callback stored by showPaymentOrOrderBox whatever the success value is;
		/// nothing runs if no order was started.
		/// </summary>
		void onOrderSuccess(bool success)
		{
			if (currentOrderItem != null)
			{
				(currentOrderItem["callback"] as SimpleDelegate)();
			}
		}

		/// <summary>
		/// Runs once: it unsubscribes itself and then announces API_READY to the rest of the game.
		/// </summary>
		private void FAPIConnectedHandler(SimpleEvent simpleEvent)
		{
			_fapiWrapper.RemoveEventListener("fapiConnected", FAPIConnectedHandler);		
			DORDAVIOSocApi.GLOBAL_DISPATCHER.dispatchEvent(new NetworkEvent(NetworkEvent.API_READY, null));
		}

		/// <summary>
		/// Returns the friends from _allFriendIds that are not in FriendsAppList.appFriends, in the
		/// same order. It returns an empty list when either source is empty or null.
		/// </summary>
		public List<string> GetNotAppFriendsIds()
		{
			List<string> notAppFriendIds = new List<string>();
			
			if (_allFriendIds.Count > 0 && FriendsAppList.appFriends != null)
			{
				for (int i = 0, count = _allFriendIds.Count; i < count; i++)
				{
					if (FriendsAppList.appFriends.Contains(_allFriendIds[i]))
					{
						continue;
					}
					
					notAppFriendIds.Add(_allFriendIds[i]);
				}
			}
			
			return notAppFriendIds;
		}

		public void CreateAlbum(SocApiDataDelegate callback, string title, int privacy = 0, int commentPrivacy = 0, string description = null)
		{
			Hashtable param = new Hashtable();
			param.Add("title", title);
			param.Add("description", description);
			param.Add("type", "public");
		
			string url = GetRequest(ApiMethodCreateAlbum, param);
			
			_fapiWrapper.Api(url, callback, null);
		}
		
		public void GetAlbums(SocApiDataDelegate callback)
		{
			Hashtable request_params = new Hashtable();
			request_params.Add("uid", _viewerId);
			request_params.Add("count", 100);
			string url = GetRequest(ApiMethodGetAlbums, request_params);
			_fapiWrapper.Api(url, callback, null);
		}
		
		public void AddPhotoToAlbum(string album_id, object image)
		{
		}
			
		public string referrer {
			get { return _referrer; }
		}

		public string ad {
			get { return _ad; }
		}

		public string unique_post_tag {
			get { return _unique_post_tag; }
		}

		public string unique_invite_tag {
			get { return _unique_invite_tag; }
		}

		public string unique_notify_tag {
			get { return _unique_notify_tag; }
		}
		
		public string getUserNetworkId()
		{
			return _viewerId;
		}
		
		public string ref_type
		{
			get { return _refplace; }
		}
		
		public string getDeviceId()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		/// <summary>
		/// The delegates are combined, so the caller's callback runs first and
		/// onAppUserInfoRecieved caches users[0] into soc_user after it.
		/// </summary>
		public void getAppUserInfo(SocApiUserListDelegate callback)
		{
			callback += onAppUserInfoRecieved;
			getProfiles(new string[]{getUserNetworkId()}, callback);
		}

		void onAppUserInfoRecieved(List<SocApiUser> users)
		{
			if (users.Count > 0)
			{
				_soc_user = users[0];
			}
		}
		
		public void getAppFriends(SocApiArrayListDelegate callback)
		{
			_fapiWrapper.Api(GetRequest(ApiMethodGetAppFriends), delegate(object data) {
				// The success payload is a JSON object whose "uids" array is handed on unchanged.
				// A failure gives an empty ArrayList.
				Hashtable answer = MiniJsonExtensions.hashtableFromJson(data as string);
				var friend_ids = answer["uids"] as ArrayList;
				callback(friend_ids);
			}, delegate(object data) {
				callback(new ArrayList());
			});
		}

		/// <summary>
		/// On success, all friend ids are stored in _allFriendIds, app friends that are missing are
		/// appended, and placeholder users whose first_name is the id are returned at once. Full
		/// profiles are then loaded in batches into those same objects, so callers holding the list
		/// see them change later. A failure gives an empty list and leaves _allFriendIds unchanged.
		/// </summary>
		public void getAllFriends(SocApiUserListDelegate callback)
		{
			_fapiWrapper.Api(GetRequest(ApiMethodGetFriends), delegate(object data) {
				ArrayList friend_ids = MiniJsonExtensions.arrayListFromJson(data as string);
				
				_allFriendIds.Clear();
				for ( int i = 0, count = friend_ids.Count; i < count; i++ )
				{
					_allFriendIds.Add(friend_ids[i].ToString());
				}
				
				for( int i = 0; i < FriendsAppList.appFriends.Count; i++ ) {
					if( friend_ids.IndexOf(FriendsAppList.appFriends[i]) == -1 ) {
						friend_ids.Add(FriendsAppList.appFriends[i]);
					}
				}
				List<string> user_str_ids = new List<string>();
				foreach (var user_id in friend_ids)
				{
					user_str_ids.Add(user_id.ToString());
				}
				string[] str_ids = user_str_ids.ToArray();
				
				_friendlist = create_users(str_ids);

				callback(_friendlist);
				getProfilesParticaly(str_ids);
			}, delegate(object data) {
				callback(new List<SocApiUser>());
			});
		}
		
		private List<SocApiUser> create_users( string[] user_ids )
		{
			List<SocApiUser> userlist = new List<SocApiUser>();
			foreach( string user_id in user_ids ) {
				SocApiUser _user = new SocApiUser();
				_user.first_name = user_id;
				_user.network_id = user_id;
				_user.last_name = string.Empty;
				_user.sex = string.Empty;
				_user.bdate = string.Empty;
				userlist.Add( _user );
			}
			return userlist;
		}
		
		/// <summary>
		/// Requests profiles in slices of 100 starting at margin. The callback captures margin
		/// after the += below and calls this method again, so with 250 ids the slices are 0–99,
		/// 100–199 and 200–249. The next call, at margin 300, finds no ids and stops. A failed
		/// batch returns an empty list, which merges nothing and still moves on to the next slice.
		/// </summary>
		private void getProfilesParticaly( string[] user_ids, int margin = 0 )
		{
			SocApiUserListDelegate callback = delegate(List<SocApiUser> users) {
				// update _friendlist
				for ( int i = 0; i < _friendlist.Count; i++ ) {
					for( int j = 0; j < users.Count; j++ ) {
						if( _friendlist[i].network_id == users[j].network_id ) {
							_friendlist[i].CopyFrom(users[j]);
						}
					}
				}
				getProfilesParticaly( user_ids, margin );
			};
			
			int count = 100;
			List<string> tmp_ids = new List<string>();
			for( int i = margin; i < (margin + count); i++ ) {
				if( i < user_ids.Length ) {
					tmp_ids.Add( user_ids[i] );
				}
			}
			
			margin += count;
			
			if( tmp_ids.Count > 0 ) {
				getProfiles( tmp_ids.ToArray(), callback );
			}
		}

		/// <summary>
		/// An empty id array answers at once with an empty list and sends no request. Otherwise ids
		/// are joined with commas and one users.getInfo call is made.
		/// </summary>
		public void getProfiles(string[] uids, SocApiUserListDelegate callback)
		{
			if (uids.Length == 0)
			{
				callback(new List<SocApiUser>());
				return;
			}

			Hashtable request_params = new Hashtable();
			request_params.Add("uids", string.Join(",", uids));
			request_params.Add("fields", "uid,first_name,last_name,pic_1,gender,birthday,locale");
			
			_fapiWrapper.Api(GetRequest(ApiMethodGetUsersProfiles, request_params), delegate(object data) {
				FetchUserInfo(MiniJsonExtensions.arrayListFromJson(data as string), callback);
			}, delegate(object data) {
				callback(new List<SocApiUser>());
			});
		}
		
		public void userInGroup(BooleanDelegate callback, string user_id, string group_id)
		{
			Hashtable request_params = new Hashtable();
			if (!string.IsNullOrEmpty(user_id))
			{
	 			request_params["uids"] = user_id;
			}
			if (!string.IsNullOrEmpty(group_id))
			{
				request_params["group_id"] = group_id;
			}
			
			// Answers true as soon as any returned entry has status ACTIVE, ADMIN or MODERATOR,
			// and false for any other answer. No failure callback is given.
			_fapiWrapper.Api(GetRequest(ApiMethodGetUserGroups, request_params), delegate(object data) {
				string[] valid_access_statuses = {"ACTIVE", "ADMIN", "MODERATOR"};
				var responce = MiniJsonExtensions.arrayListFromJson(data.ToString()) as ArrayList;
				if(responce != null) {
					for( int i = 0; i < responce.Count; i++ ) {
						var tmp = responce[i] as Hashtable;
						if( tmp != null && Array.IndexOf(valid_access_statuses, tmp["status"].ToString()) != -1 ) {
							callback(true);
							return;
						}
					}

				}
				callback(false);
			}, null);
		}
		
		public void getUserSettings(SimpleDelegate callback)
		{
			_fapiWrapper.Api(GetRequest(ApiMethodGetUserSettings), delegate(object responce) {
				callback();
			}, delegate(object responce) {
				callback();
			});
		}
		
		public void checkPermisions(SimpleDelegate callback)
		{
			Hashtable param = new Hashtable();
			param.Add("ext_perm" , PERMISION_SET_STATUS);
			_fapiWrapper.Api(GetRequest(ApiMethodHasAppPermission, param), delegate(object responce) {
				// The response is either "true"/"false", which goes straight into
				// _has_status_permission, or a JSON error; error_code 102 raises INIT_FAIL. The
				// callback runs in every case.
				if(!bool.TryParse(responce.ToString(), out _has_status_permission))
				{
					Hashtable error_data = MiniJsonExtensions.hashtableFromJson(responce.ToString());
					if(error_data != null && error_data.ContainsKey("error_code") && error_data["error_code"].ToString() == "102")
					{
						DORDAVIOSocApi.GLOBAL_DISPATCHER.dispatchEvent(new NetworkEvent(NetworkEvent.INIT_FAIL, null));
					}
				}
				callback();
			}, delegate(object responce) {
				callback();
			});
		}
		
		/// <summary>
		/// With permission, the status is sent, and STATUS_SET is raised only when the response is
		/// exactly "true". Without it, the text is held and the permission dialog is opened; a
		/// later call before the dialog answers replaces the held text.
		/// </summary>
		public void setStatus(string status)
		{
			if( _has_status_permission ) {
				Hashtable param = new Hashtable();
				param.Add("status", status);
				_fapiWrapper.Api(GetRequest(ApiMethodSetUserStatus, param), delegate(object responce) {
					Debug.Log( "Status responce:" + responce.ToString() );

					if(responce.ToString() == "true")
					{
						DORDAVIOSocApi.GLOBAL_DISPATCHER.dispatchEvent(new NetworkEvent(NetworkEvent.STATUS_SET, null));
					}
					
				}, delegate(object responce) {
				});
			} else {
				_temp_status_string = status;
				Application.ExternalCall("FAPI.UI.showPermissions", "[\"SET_STATUS\"]");
			}
			
		}
		
		public string getLanguage()
		{
			return "ru";
		}
		
		public void saveAuthData(string user_id, string key)
		{
			
		}
		
		public void showInviteWindow()
		{
			Application.ExternalCall("FAPI.UI.showInvite", LanguageManager.get_key("friend_invite_text"));
		}
		
		public void shareLink(string message = null)
		{
			Hashtable param = new Hashtable();
			param.Add("linkUrl", "http://web129.example/Server/iframe/index-ok.html");
			if(!string.IsNullOrEmpty(message))
				param.Add("comment", message);
			
			_fapiWrapper.Api(GetRequest(ApiMethodShareLink, param), delegate(object responce) {
				Debug.Log( "Status responce:" + responce.ToString() );
			}, delegate(object responce) {
			});
		}

		/// <summary>
		/// Builds and signs the stream.publish parameters but does not send them. The signature
		/// goes to the confirmation dialog, and StreamPublishHandler sends the request after it.
		/// The attachment JSON is built by string concatenation from wall_text and attachment.
		/// </summary>
		public void sendNoticeOnWall(string user_id, string message, WallPostImageType image, int photo_id, SocApiDataDelegate callback)
		{
			
			_publishRequestParams.Clear();
			_publishRequestParams.Add("message", image.wall_title);
			if( !string.IsNullOrEmpty( image.attachment ) ) {
				_publishRequestParams.Add("attachment", "{\"caption\":\"" + image.wall_text + "\",\"media\":[{\"src\":\"" + image.attachment + "\",\"type\":\"image\"}]}");
			}
			// GetParams adds method, format, keys and sig to this same table and returns it.
			_publishRequestParams = GetParams(ApiMethodStreamPublish, _publishRequestParams);
			Application.ExternalCall("FAPI.UI.showConfirmation", ApiMethodStreamPublish, image.wall_text, _publishRequestParams["sig"]);
		}
		
		/// <summary>
		/// Only handles a successful "showConfirmation". It appends the dialog's returned data as
		/// "resig" to the parameters left by sendNoticeOnWall and sends them without signing them
		/// again, so sendNoticeOnWall must have run first.
		/// </summary>
		private void StreamPublishHandler(SimpleEvent simpleEvent)
		{
			var fapiEvent = (FAPIEvent)simpleEvent;
			if ( fapiEvent.Method != "showConfirmation" || fapiEvent.Result != "ok")
			{
				return;
			}

			_publishRequestParams.Add("resig", fapiEvent.Data.ToString());

			_fapiWrapper.Api(ParseParamsToRequest(_publishRequestParams), delegate(object responce) {
				RtsDebug.Log( "ODNOKLASNIKI", "result: " + responce, null);
			}, delegate(object responce) {
			});
		}
		
		/// <summary>
		/// Stores the order so onOrderSuccess can find its callback. The payment description is
		/// orderType and orderItem joined by '|', so "gold" and "pack1" give "gold|pack1".
		/// </summary>
		public void showPaymentOrOrderBox(string needReals, int golds, string orderItem, string orderType, string payment_text, SimpleDelegate callback)
		{
			currentOrderItem = new Hashtable {{"orderItem", orderItem}, {"orderType", orderType}, {"callback", callback}};
			string description = orderType + "|" + orderItem;
			Application.ExternalCall("FAPI.UI.showPayment", payment_text, description, description, needReals, null, null, "ok", "true");
		}
		
		/// <summary>
		/// An empty uid is passed to the dialog as null. The delegate replaces any earlier one
		/// still waiting.
		/// </summary>
		public void sendRequest(string message, string uid = "", SocApiUserListDelegate selected_friends = null)
		{
			_current_request_delegate = selected_friends;
			Application.ExternalCall("FAPI.UI.showNotification", message, uid == string.Empty ? null : uid);
		}
		
		public void sendRequestAll(string message, string[] uids)
		{

		}
		
		/// <summary>
		/// Every entry must have first_name, uid, last_name and pic_1, while gender and birthday
		/// are optional. sex becomes "2" for "male", "1" for any other gender and empty when gender
		/// is missing.
		/// </summary>
		private void FetchUserInfo(ArrayList data, SocApiUserListDelegate callback)
		{
			List<SocApiUser> res = new List<SocApiUser>();
			foreach (Hashtable user_data in data) {
				SocApiUser _user = new SocApiUser();
				_user.first_name = user_data["first_name"].ToString();
				_user.network_id = user_data["uid"].ToString();
				_user.last_name = user_data["last_name"].ToString();
				_user.photo = user_data["pic_1"].ToString();
				_user.sex = !user_data.ContainsKey("gender") ? string.Empty : user_data["gender"].ToString() != "male" ? "1" : "2";
				_user.bdate = !user_data.ContainsKey("birthday") ? string.Empty : user_data["birthday"].ToString();
				res.Add(_user);
			}
			if( callback != null ) {
				callback(res);
			}
		}
		
		private string GetRequest(string apiMethod, Hashtable param = null)
		{
			param = GetParams(apiMethod, param);
			return ParseParamsToRequest(param);
		}

		/// <summary>
		/// Changes the given table (or a new one) by adding the fixed fields. sig is worked out
		/// before it is added, so it is not part of its own signature. Add throws if the caller
		/// already set any of these keys.
		/// </summary>
		private Hashtable GetParams(string apiMethod, Hashtable param)
		{
			if (param == null)
			{
				param = new Hashtable();
			}
			param.Add("method", apiMethod);
			param.Add("format", ResponseFormat);
			param.Add("session_key", _sessionKey);
			param.Add("application_key", _appKey);
			param.Add("sig", CreateSignature(param));
			return param;
		}

		/// <summary>
		/// Each parameter becomes "key=value", the strings are sorted ordinally by the whole pair
		/// and joined with no separator, the session secret key is appended, and the MD5 of the
		/// result is returned. For example, {method: m, format: JSON} is hashed as
		/// "format=JSONmethod=m" plus the secret.
		/// </summary>
		private string CreateSignature(Hashtable param)
		{
			ICollection param_keys = param.Keys;
			int param_count = param_keys.Count;
		    List<string> list = new List<string>(param_count);
		    string str = string.Empty;
		    foreach (string key in param_keys)
			{
		        str = key + "=" + param[key];
		        list.Add(str);
		    }	
			list.Sort();
		    str = string.Empty;
		    for (int i = 0; i < param_count; i++)
			{
		        str += list[i];
		    }
		    str += _sessionSecretKey;
		    return MD5Wrapper.Md5Sum(str);
		}
		
		/// <summary>
		/// Sorted "key=value" pairs joined by '&amp;' and appended to _okApiURL; values are used as
		/// they are.
		/// </summary>
		private string ParseParamsToRequest(Hashtable param)
		{
			ICollection param_keys = param.Keys;
			int param_count = param_keys.Count;
		    List<string> list = new List<string>(param_count);
		    foreach (string key in param_keys) {
		        list.Add(key + "=" + param[key]);
		    }
			list.Sort();
		    return _okApiURL + string.Join("&", list.ToArray());
		}
		
		public string auth_key
		{
			get {
				return "local";
			}
		}
		
		/// <summary>
		/// Adds the viewer id and the current API's auth_key to an outgoing game request table,
		/// overwriting any values already there.
		/// </summary>
		public void addRequestParams( Hashtable data )
		{
			data["user_id"] = _viewerId;
			data["auth_key"] = DORDAVIOSocApi.api.auth_key;
		}
		
		public void go_faq( string url )
		{
			Application.ExternalCall("go_faq", url);
		}
		
		public void go_support()
		{
			Application.ExternalCall("go_support", SharedConfig.support_url);
		}
		
		public SocApiUser soc_user {
			get {
				return _soc_user;
			}
		}

		public string getCostText(Hashtable item)
		{
			return RtsHash.get_string(item, "price", "");
		}
	}
}
