/*
 * Static front end to the social network layer. init reads the launch parameters, picks a network
 * key and builds the matching SocApiNetwork object, then calls its on_init. When API_READY
 * arrives, the callbacks run in order: permission check, current user info, app-friend ids into
 * FriendsAppList, all friends into FriendsAllList, then FRIENDS_LIST_LOADED and INIT_OK on
 * GLOBAL_DISPATCHER. The other members read _flashvars or pass calls on to the stored network
 * object, so most of them need init to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using socialapi;

namespace socialapi {
	public class DORDAVIOSocApi {
		
		/// <summary>
		/// Network keys are compared with the "network" launch parameter in initNetwork and
		/// initApi.
		/// </summary>
		private const string _nVKONTAKTE 		= "vk";
		private const string _nFACEBOOK  		= "fb";
		private const string _nODNOKLASSNIKI 	= "ok";
		private const string _nFACEBOOKMOBILE 	= "fbm";
		private const string _nMOIMIR 			= "mm";
		private const string _nMOBILE 			= "mobile";

		
		/// <summary>
		/// These keys match a case in initApi but no network object is created for them.
		/// </summary>
		private const string VKM = "vkm";
		private const string OKM = "okm";
		private const string MMM = "mmm";
		private const string _nNO = "no";

		
		public static int APP_GROUP_ID;
		public static string APP_GROUP_URL;

		/// <summary>
		/// Default network key, used when the launch parameters have no "network" entry.
		/// </summary>
		public static string network = _nVKONTAKTE;
		/// <summary>
		/// Shared dispatcher; this class raises FRIENDS_LIST_LOADED and INIT_OK on it and listens
		/// for API_READY.
		/// </summary>
		public static EventDispatcher GLOBAL_DISPATCHER = new EventDispatcher ();
		
		public static string auth_key;
		private static Hashtable _flashvars;
		private static SocApiNetwork _api_object;
		
		/// <summary>
		/// Set once the first init has run; a later init skips all setup and restarts the callback
		/// chain at the permission check on the existing network object.
		/// </summary>
		private static bool _inited;
		
		public static void init(Hashtable flashvars){
			if(_inited){
				initComplete (null);
				return;
			}
		
			// The listener is added before the network object is built and on_init is called, so
			// an API_READY sent from that point on reaches initComplete.
			GLOBAL_DISPATCHER.addEventListener (NetworkEvent.API_READY, initComplete);
			
			_flashvars = flashvars;
			initNetwork();
			initApi();

			_inited = true;
		}
		
		static void  initNetwork(){
			if(_flashvars.ContainsKey ("network")){
				network = (string)_flashvars ["network"];
			}
			
			// Only four keys set auth values here; any other key leaves auth_key and the group
			// fields as they were. A missing "auth_key" entry yields null, because the Hashtable
			// indexer returns null for absent keys.
			switch(network){
			case _nVKONTAKTE:
				auth_key = (string)_flashvars ["auth_key"];
				APP_GROUP_ID = 42168573;
				APP_GROUP_URL = "http://group.example/vk-club" ;
				break;
			case _nMOBILE:
				auth_key = SettingsManager.auth_key;
				break;
			case _nNO:
				break;
				
			case _nODNOKLASSNIKI:
				auth_key = string.Empty;				
				APP_GROUP_URL = "http://group.example/ok-group";
				break;
			}
		}
		
		static void  initApi(){
			// Four keys create an object here: vk, ok, mobile and no.
			switch(network){
			case _nFACEBOOK:
				break;
			case _nFACEBOOKMOBILE:
				break;
			case _nVKONTAKTE:
				_api_object = new VKNetwork(_flashvars);
				break;
			case VKM:
				break;
			case _nODNOKLASSNIKI:
				_api_object = new OKNetwork(_flashvars);
				break;
			case OKM:
				break;
			case _nMOIMIR:
				break;
			case MMM:
				break;

			case _nMOBILE:
				_api_object = new MobileNetwork();
				break;
				
			case _nNO:
				_api_object = new NoNetwork(_flashvars);
				break;
			}
			
			_api_object.on_init ();
		}
		
		static void  initComplete(SimpleEvent e){
			// The listener is removed first so that a later API_READY does not run the load chain
			// a second time.
			GLOBAL_DISPATCHER.removeEventListener (NetworkEvent.API_READY, initComplete);
			
			RtsDebug.Log ("API", "Api ready");
			_api_object.checkPermisions (onPermissions);
		}
		
		//==== permisions ======
		
		static void  onPermissions(){
			RtsDebug.Log ("API", "onPermissions");
			_api_object.getAppUserInfo (new SocApiUserListDelegate(onUserInfo));			
		}
		
		static void onUserInfo(List<SocApiUser> userData){
			RtsDebug.Log ("API", "onUserInfo");
			// An empty user list ends the chain here: friends are not loaded and INIT_OK is never
			// sent.
			if (userData.Count > 0) {
				initFriends ();
			}
		}
		
		//==== friends ======
		
		static void initFriends(){
			RtsDebug.Log ("API", "initFriends");
			_api_object.getAppFriends (onAppFriendsLoaded);
		}
		
		static void onAppFriendsLoaded(ArrayList appFriends){
			RtsDebug.Log ("API", "onAppFriendsLoaded");
			// Each id is turned into a string with ToString, and the new list replaces the old
			// app-friend list.
			List<string> lst = new List<string> ();
			for (int i = 0; i < appFriends.Count; i++) {
				lst.Add ( appFriends [i].ToString() );
			}
			FriendsAppList.appFriends = lst;		
			// All friends are requested only after the app-friend ids are stored, so lookups
			// against both lists see the new app ids.
			_api_object.getAllFriends (onAllFriendsLoaded);
		}

		
		
		static void onAllFriendsLoaded(List<SocApiUser > allFriends){
			RtsDebug.Log ("API", "all friends: " + allFriends.Count);
			FriendsAllList.allFriends = allFriends;
			// FRIENDS_LIST_LOADED is always sent before INIT_OK.
			GLOBAL_DISPATCHER.dispatchEvent( new NetworkEvent( NetworkEvent.FRIENDS_LIST_LOADED, null) );
			finishInit();
		}
		
		/// <summary>
		/// Runs the same two-step friend load as startup, but the chain ends without INIT_OK.
		/// </summary>
		public static void updateFriends(){
			RtsDebug.Log ("API", "updateFriends");
			_api_object.getAppFriends (onAppFriendsLoadedUpdate);
		}
		
		static void onAppFriendsLoadedUpdate(ArrayList appFriends){
			RtsDebug.Log ("API", "onAppFriendsLoadedUpdate");
			List<string> lst = new List<string> ();
			for (int i = 0; i < appFriends.Count; i++) {
				lst.Add ( appFriends [i].ToString() );
			}
			FriendsAppList.appFriends = lst;		
			_api_object.getAllFriends (onAllFriendsLoadedUpdate);
		}
		
		static void onAllFriendsLoadedUpdate(List<SocApiUser >allFriends){
			RtsDebug.Log ("API", "all friends: " + allFriends.Count);
			FriendsAllList.allFriends = allFriends;
			GLOBAL_DISPATCHER.dispatchEvent( new NetworkEvent( NetworkEvent.FRIENDS_LIST_LOADED, null) );
		}
		
		static void finishInit(){
			GLOBAL_DISPATCHER.dispatchEvent( new NetworkEvent( NetworkEvent.INIT_OK, null) );
		}
		
		public static SocApiNetwork api{
			get{ return _api_object; }
		}
		
		public static string network_user_id{
			get{ return _api_object.getUserNetworkId(); }
		}

        /// <summary>
        /// A null userId falls back to the current user's network id. On the mm network the result
        /// is always an empty string.
        /// </summary>
        public static string KT_network_user_id(string userId)
        {
            if (userId == null)
            {
                userId = network_user_id;
            }

            if (network == _nMOIMIR)
            {
                return string.Empty;
            }
            
            return userId;
        }
		
		public static string language(){
			return _api_object.getLanguage();
		}
		
		public static SocApiUser socApiUser{
			// Unlike the other accessors, this one returns null instead of reading through a
			// missing network object.
			get{ return _api_object == null ? null : _api_object.soc_user;} 
		}
		
		public static string getHttp(){
			// Returns the "http" launch parameter when present, otherwise "https".
			return !_flashvars.ContainsKey ("http") ? "https" :(string)_flashvars ["http"];
		}

		public static bool isFb(){
			return network == _nFACEBOOK;
		}

		public static bool isVk(){
			return network == _nVKONTAKTE;
		}

		public static bool isOk(){
			return network == _nODNOKLASSNIKI;
		}

		public static bool isLocal(){
         
            
			return false;
		}

		
		public static string getVkReferrer(){
			// Returns the "referrer" launch parameter, or an empty string when it is absent.
			return !_flashvars.ContainsKey ("referrer") ? string.Empty : (string)_flashvars ["referrer"];
		}
		

		public static string privateKey{
			get { 
				// Reads the "secret" launch parameter; an absent key yields null.
				return (string)_flashvars ["secret"];
			}
			
		}
		
		public static Hashtable flashvars{
			get{ return _flashvars; }
		}
		
		public static string advId() {
			return string.Empty;
		}

		/// <summary>
		/// Fills the placeholders of the localized support template with account ids, user id,
		/// integration type, device model and bundle version. A placeholder missing from the
		/// template is simply skipped by Replace.
		/// </summary>
		public static string get_support_text() {
			string text = LanguageManager.get_key ("support_email_template");
			text = text.Replace ("%social_uid%", Singleton<IntegrationManager>.Instance.get_account("od"));
			text = text.Replace ("%gc_uid%", Singleton<IntegrationManager>.Instance.get_native_network_id());
			text = text.Replace ("%user_id%", Config.app_user.user_id);
			text = text.Replace ("%user_integration%", Singleton<IntegrationManager>.Instance.get_integrations_type);
			text = text.Replace ("%device_name%", SystemInfo.deviceModel);
			text = text.Replace ("%version%", "v " + HardConfig.bundle_version);
			return text;
		}

		public static void submit_to_support() {
			_api_object.go_support ();
		}

		public static string get_advertising_id() {
			#region Android
			// Asks Google Play services through the Android Java bridge for the advertising id of
			// the current activity.
			try{
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaClass jc_AdvertisingIdClient = new AndroidJavaClass ("com.google.android.gms.ads.identifier.AdvertisingIdClient");
				AndroidJavaObject adsIdObj = jc_AdvertisingIdClient.CallStatic<AndroidJavaObject> ("getAdvertisingIdInfo", activity);
				// The id is returned only when limited ad tracking is off; otherwise the method
				// falls through to the empty string.
				if (!adsIdObj.Call<bool> ("isLimitAdTrackingEnabled")) {
					return adsIdObj.Call<string> ("getId").ToString();
				}
			}catch(System.Exception e){
				Debug.Log(e.ToString());
			}
			#endregion
			return string.Empty;
		}
		
		private static void _share_log(string logpath) {
			Debug.Log("Sharing log with name: " + logpath);
		}

        public static void fbAction(
            string actionName,
            string name,
            WallPostImageType image,
            string desc = "")
        {
        }
		
		/// <summary>
		/// On mobile the URL opens directly. In the web build it goes to the page's "go_group"
		/// JavaScript function.
		/// </summary>
		public static void go_url(string url){
			if (Config.is_mobile) {
				Application.OpenURL(url);
			} else {
				Application.ExternalCall ("go_group", url);
			}
		}
		
		/// <summary>
		/// Uses SharedConfig.group_url, not APP_GROUP_URL, and always calls the page function,
		/// whatever the platform.
		/// </summary>
		public static void go_group() {
			Application.ExternalCall ("go_group", SharedConfig.group_url);
		}
		
		public static void go_faq() {
			_api_object.go_faq ( SharedConfig.faq_url );
		}
		
		/// <summary>
		/// Mobile restarts the scene; the web build reloads the hosting page.
		/// </summary>
		public static void reload_game() {
			if (Config.is_mobile) {
				MonoSingleton<BaseScene>.Instance.restart_game();
			} else {
				Application.ExternalEval ("document.location.reload(true)");
			}
		}
		
		public static string get_purchache_cost_text(Hashtable item){
			return _api_object.getCostText(item);
		}

		public static void add_generic_user_info(Hashtable data) {
			// Each field is copied only when non-empty. The birth year "9999" that birthYear
			// returns for an unknown date is left out too.
			if (!string.IsNullOrEmpty (socApiUser.birthYear()) && socApiUser.birthYear() != "9999") {
				data ["user_birth_year"] = socApiUser.birthYear ();
			}
			if (!string.IsNullOrEmpty (socApiUser.sex)) {
				data ["user_gender"] = socApiUser.sex;
			}
			if (!string.IsNullOrEmpty (socApiUser.country)) {
				data ["user_country"] = socApiUser.country;
			}
		}
	}
}
