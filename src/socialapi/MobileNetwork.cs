/*
 * Implements the social-network interface for mobile builds, using a platform game service chosen
 * by HardConfig.sync_network, a Facebook API and an Ok API. Profile data from the Ok API's
 * APP_USER_INFO_RECIEVED event is merged into the shared _soc_user. getAppFriends fetches Facebook
 * friends and caches them in fb_friends, which getAllFriends later turns into profiles. A purchase
 * runs in three steps: showPaymentOrOrderBox queues a create_transaction server command,
 * on_sync_completed starts the store purchase through IAPManager, and onPurchaseResponse ends it.
 * The purchase state lives in _splitted and _callback, so a second purchase started before the
 * first completes overwrites them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace socialapi {
    public class MobileNetwork : SocApiNetwork {
        /// <summary>
        /// Platform game service created in the constructor from HardConfig.sync_network ("gc",
        /// "gpg" or "agc") and initialised there.
        /// </summary>
        private IMobileApi                      _system_api;
        private IMobileApi                      facebookApi;
        private Ok.MobileAPI                    ok_api;
        
        /// <summary>
        /// Success callback of the purchase in progress, held from showPaymentOrOrderBox until
        /// onPurchaseResponse, which clears it whether or not the purchase succeeded.
        /// </summary>
        private SimpleDelegate                  _callback = null;
        /// <summary>
        /// The ':'-separated parts of orderItem. Index 1 is the item and index 2 the action id, and
        /// both are read twice: once for the server transaction and once for the store purchase.
        /// </summary>
        private string[]                        _splitted;
        
        private string                          _referrer = string.Empty;
        
        private SocApiUser                      _soc_user;
        /// <summary>
        /// Facebook friends from the last successful getAppFriends. It is null before the first
        /// call and is replaced by an empty list on every call.
        /// </summary>
        private List<FacebookFriend>            fb_friends;
        /// <summary>
        /// Callback of the pending getAppFriends request, invoked from on_facebook_friends.
        /// </summary>
        private SocApiArrayListDelegate         friends_recieved_callback;
        
        public MobileNetwork() {
            RtsDebug.Log("SOCIAL API","Init MobileNetwork");
            _soc_user = new SocApiUser();
            // A localized default first name that stays in place until the Ok API reports a
            // non-empty one.
            _soc_user.first_name = LanguageManager.get_key("default_mob_first_name");
            
            RtsDebug.Log("SOCIAL API","Sync network is " + HardConfig.sync_network);
            switch(HardConfig.sync_network) {
                case "gc": // apple game center
                    _system_api = new MobileGameCenterAPI();
                    break;
                case "gpg": // google game center
                    _system_api = new MobileGPGSApi();
                    break;
                case "agc": // amazon game center
                    _system_api = new MobileAmazonGCAPI();
                    break;                    
            }
            _system_api.init();
            RtsDebug.Log("SOCIAL API","Api object is " + _system_api);
            
            
            facebookApi = new MobileFacebookApi();
            facebookApi.init();
            
            ok_api      = new Ok.MobileAPI();
            // The listener is attached before init(), so it is already in place for any user-info
            // event that init raises.
            ok_api.addEventListener(MobileApiEvent.APP_USER_INFO_RECIEVED, onAppUserInfoReceived);
            ok_api.init();
        }
        
        // инициализация закончилась !!!!!!!!!!!!!!!!
        // нужно делать дальнейший запрос
        public void on_init () {
            // There is no triggering event here, so null is passed.
            initComplete(null);
        }
        
        private void initComplete(SimpleEvent e) {
            // Announces readiness on the global dispatcher with no payload.
            DORDAVIOSocApi.GLOBAL_DISPATCHER.dispatchEvent(new NetworkEvent(NetworkEvent.API_READY, null));
        }
        
        
        
        public IMobileApi system_api {
            get { return _system_api; }
        }
        
        public IMobileApi facebook_api {
            get { return facebookApi; }
        }

        public IMobileApi odnoklassniki_api {
            get { return ok_api; }
        }
        
        public string getDeviceId() {
            return SystemInfo.deviceUniqueIdentifier;
        }
        
        
        public string getUserNetworkId() {
            // The id stored by saveAuthData; addRequestParams adds user credentials only when it
            // is non-empty.
            return SettingsManager.user_id;
        }
        
        public void saveAuthData(string user_id, string key) {
            SettingsManager.user_id = user_id;
            SettingsManager.auth_key = key;
        }
        
        public void getAppUserInfo(SocApiUserListDelegate callback) {
            // The profile returned here is built from placeholders by getProfiles, not from Ok
            // data; the real data reaches _soc_user only through onAppUserInfoReceived.
            getProfiles(new string[]{getUserNetworkId()}, callback);
        }
        
        public void onAppUserInfoReceived(SimpleEvent ev) {
            MobileApiEvent event_obj = ev as MobileApiEvent;
            // Expects a MobileApiEvent whose Data is a SocApiUser.
            SocApiUser  soc_user = event_obj.Data as SocApiUser;
            
            // Each field is copied only when the incoming value is non-empty, so a partial update
            // keeps the earlier values. bdate takes only birthYear().
            if(!string.IsNullOrEmpty(soc_user.first_name)) {
                _soc_user.first_name = soc_user.first_name;
            }
            
            if(!string.IsNullOrEmpty(soc_user.last_name)) {
                _soc_user.last_name = soc_user.last_name;
            }
            
            if(!string.IsNullOrEmpty(soc_user.birthYear())) {
                _soc_user.bdate = soc_user.birthYear();
            }
            
            if(!string.IsNullOrEmpty(soc_user.sex)) {
                _soc_user.sex = soc_user.sex;
            }

            if(!string.IsNullOrEmpty(soc_user.network_id)) {
                _soc_user.network_id = soc_user.network_id;
            }

            if(!string.IsNullOrEmpty(soc_user.photo)) {
                _soc_user.photo = soc_user.photo;
            }

            if(!string.IsNullOrEmpty(soc_user.country)) {
                _soc_user.country = soc_user.country;
            }
            
        }
        
        public void getAppFriends(SocApiArrayListDelegate callback) {
            friends_recieved_callback = callback;
            
            // The cache is reset before the connection check, so after a call while Facebook is
            // disconnected, getAllFriends returns an empty list.
            fb_friends = new List<FacebookFriend>();
            if(facebookApi.isConnected()) {
                // The reply arrives asynchronously in on_facebook_friends. The callback is kept in
                // a field, so calling again before the reply replaces the first callback.
                Facebook.instance.getFriends(on_facebook_friends);
            } else {
                callback(new ArrayList());
            }
        }
        
        private void on_facebook_friends(string error, FacebookFriendsResult res) {
            // An empty error means success. The caller gets only ids, while the full records go to
            // fb_friends; on an error the cache stays empty and an empty list is returned.
            if(string.IsNullOrEmpty(error)) {
                ArrayList ret = new ArrayList();
                foreach(FacebookFriend fb_friend in res.data) {
                    fb_friends.Add(fb_friend);
                    ret.Add(fb_friend.id);
                }
                friends_recieved_callback(ret);
            } else {
                friends_recieved_callback(new ArrayList());
            }
            
        }
        
        /// <summary>
        /// Builds profiles from the cache filled by getAppFriends and sends no request. fb_friends
        /// is null until getAppFriends has run, and then an empty list is returned.
        /// </summary>
        public void getAllFriends(SocApiUserListDelegate callback) {
            List<SocApiUser> users = new List<SocApiUser>();
            
            if(fb_friends != null && fb_friends.Count > 0) {
                foreach(FacebookFriend fb_friend in fb_friends) {
                    SocApiUser user = new SocApiUser();
                    // Split() with no arguments splits on whitespace. For example, "Ann Lee Smith"
                    // gives first_name "Ann" and last_name "Lee", the rest is dropped, and a
                    // one-word name gives an empty last name.
                    string[] full_name  = fb_friend.name.Split();
                    user.first_name     = full_name[0];
                    user.network_id     = fb_friend.id;
                    user.last_name      = full_name.Length > 1 ? full_name[1] : string.Empty;
                    user.photo          = "http://vk.com/images/camera_a.gif";
                    user.sex            = string.Empty;
                    user.bdate          = string.Empty;
                    users.Add(user);
                }
                // Both branches invoke the callback synchronously; when there is no cache the list
                // is empty.
                callback(users);
            } else {
                callback(users);
            }
        }
        
        public void getProfiles(string[] uids, SocApiUserListDelegate callback) {
            List<SocApiUser> users = new List<SocApiUser>();
            foreach(string uid in uids) {
                SocApiUser user = new SocApiUser();
                // No lookup is made: each profile gets the localized default first name and the
                // uid as its last name, so uid "12345" yields last_name "12345".
                user.first_name = LanguageManager.get_key("default_mob_first_name");
                user.network_id = uid;
                user.last_name  = uid;
                user.photo      = "http://vk.com/images/camera_a.gif";
                user.sex        = string.Empty;
                user.bdate      = string.Empty;
                
                users.Add(user);
            }
            
            callback(users);
        }
        
        public void showInviteWindow() {
        }
        
        public void sendNoticeOnWall(string user_id, string message, WallPostImageType image, int photo_id, SocApiDataDelegate onOK) {
        }
        
        public void userInGroup(BooleanDelegate callback, string user_id, string group_id) {
            // Membership is reported as true without any request.
            callback(true);
        }
        
        public void getUserSettings(SimpleDelegate callback) {
            // Completes immediately and synchronously.
            callback();
        }

        public void setStatus(string status) {
        }

        
        public void checkPermisions(SimpleDelegate callback) {
            callback();
        }
        
        public void showPaymentOrOrderBox(string needReals, int golds, string orderItem, string orderType, string payment_text, SimpleDelegate callback) {
            // orderItem must have at least three ':' fields. For example, "x:gold_100:7" gives
            // item "gold_100" and action_id "7"; field 0 is not read.
            _splitted = orderItem.Split(':');
            _callback = callback;
            
            // Dev builds tag the transaction "test", other builds send an empty environment.
            string environment = Config.is_dev ? "test" : string.Empty;
            
            // Urgent server command; on_sync_completed runs when the request queue finishes it.
            Config.request_queue.add_urgent_command(
                "create_transaction",
                new Hashtable() {
                    {"network",     HardConfig.iap_network},
                    {"item",        _splitted[1]},
                    {"action_id",   _splitted[2]},
                    {"environment",   environment},
                },
                on_sync_completed
            );
            // The loading indicator and service mode stay on until onPurchaseResponse turns them
            // off.
            Config.gui_manager.toggle_loading(true);
            Config.scene.service_mode(true);
       }
        
        
        
        private void on_sync_completed() {
            // If the connection is lost, the method returns before subscribing or starting the
            // store purchase.
            if(!Config.is_connected) {
                return;
            }
            
            // Subscribing before starting the purchase ensures the completion event is received.
            MonoSingleton<IAPManager>.Instance.onPurchaseCompleted += onPurchaseResponse;
            MonoSingleton<IAPManager>.Instance.PurchaseConsumableProduct(_splitted[1], _splitted[2]);
        }
        
        public void onPurchaseResponse(bool isSuccessful) {
            // Unsubscribing first means this handler runs once per purchase and is not invoked by
            // later purchases.
            MonoSingleton<IAPManager>.Instance.onPurchaseCompleted -= onPurchaseResponse;
            
            if(!Config.is_connected) {
                return;
            }
            
            Config.gui_manager.toggle_loading(false);
            Config.scene.service_mode(false);
            
            // The callback runs only on success, and it is cleared either way.
            if(isSuccessful && _callback != null) {
                _callback();
            }
            _callback = null;
        }
        
        
        public void showPaymentBox(int needReals, int golds) {
        }
        
        public void showOrderBox(string itemName, string itemType = "item", SimpleDelegate callback = null) {
        }
        
        private void onOrderSuccess(string order_id) {
        }
        
        private void onOrderFail(object param = null) {
        }
        
        private void onOrderCancel(object param = null) {
        }
        
        private void onError(object data, SimpleDelegate callback = null) {
        }
        
        
        public string referrer {
            get { return _referrer; }
        }
        
        public string ad {
            get { return string.Empty; }
        }
        
        public string unique_post_tag {
            get { return string.Empty; }
        }
        
        public string unique_invite_tag {
            get { return string.Empty; }
        }
        
        public string unique_notify_tag {
            get { return string.Empty; }
        }
        
        public string ref_type {
            get { return string.Empty; }
        }

        public string auth_key {
            get { return SettingsManager.auth_key; }
        }
        
        public string getLanguage() {
            // The language is fixed to "ru".
            return "ru";
        }
        
        public void showEarnPaymentBox() {
        }
        
        public void sendRequest(string message, string uid = "", SocApiUserListDelegate selected_friends = null) {
        }
        
        public void sendRequestAll(string message, string[] uids) {
        }
        
        public void addRequestParams(Hashtable data) {
            // user_id and auth_key are added only once an id has been saved; device_id and version
            // are always added.
            if(!string.IsNullOrEmpty(getUserNetworkId())) {
	            data["user_id"] = getUserNetworkId();
	            data["auth_key"] = auth_key;
            }
            data["device_id"]  = getDeviceId();
            data["version"] = HardConfig.bundle_version;
        }
        
        public void go_faq(string url) {
            // The url argument is ignored, and the FAQ is shown through SupportManager.
            Singleton<SupportManager>.Instance.show_faqs();
        }
        
        
        public void go_support() {
            Singleton<SupportManager>.Instance.contact();
        }

        private string MyEscapeURL (string url) {
            // EscapeURL encodes spaces as '+'; replacing them gives %20.
            return WWW.EscapeURL(url).Replace("+","%20");
        }
        
        public SocApiUser soc_user {
            get { return _soc_user; }
        }
        
        public string getCostText(Hashtable item) {
            // Looks up the store price by the item's "id" key, falling back to an empty id when
            // the key is absent.
            string id = RtsHash.get_string(item, "id", string.Empty);
            
            return MonoSingleton<IAPManager>.Instance.GetPriceString(id);
        }
        
    }
}
