/*
 * Serves the social-network interface without any social network: identity comes from
 * Config.viewer_id, profiles are generated from ids, and friend lists are fixed id lists. Most
 * actions are empty, and checks call back at once with a positive answer. Prices come straight
 * from item data, the FAQ opens as a URL, and support opens a mailto link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace socialapi {
    public class NoNetwork : SocApiNetwork {
        /// <summary>
        /// Filled in the constructor; getUserNetworkId reads only its viewer_id, which is taken
        /// from Config when the object is constructed.
        /// </summary>
        private Hashtable _flashvars;
        /// <summary>
        /// Null until the callback from getAppUserInfo stores the first profile.
        /// </summary>
        private SocApiUser _soc_user;
        private string _referrer = string.Empty;
        
        public NoNetwork(Hashtable flashVars) {
            _flashvars = new Hashtable {
                {"viewer_id", Config.viewer_id},
                {"api_id", 0},
                {"auth_key", 0},
                {"secret", 0},
                {"sid", 0}
            };
            
            RtsDebug.Log("SOCIAL API","Init NoNetwork (" + _flashvars["api_id"] + " " + _flashvars["auth_key"] + " " + _flashvars["viewer_id"] + " " + _flashvars["secret"] + " " + _flashvars["sid"] + ")");
        }
        
        // инициализация закончилась !!!!!!!!!!!!!!!!
        // нужно делать дальнейший запрос
        public void on_init () {
            initComplete(null);
        }
        
        private void initComplete(SimpleEvent e) {
            DORDAVIOSocApi.GLOBAL_DISPATCHER.dispatchEvent(new NetworkEvent(NetworkEvent.API_READY, null));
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
        
        public string getUserNetworkId() {
            return _flashvars["viewer_id"].ToString();
        }
        
        public string getDeviceId() {
            return SystemInfo.deviceUniqueIdentifier;
        }
        
        public void saveAuthData(string user_id, string key) {
        }
        
        public void getAppUserInfo(SocApiUserListDelegate callback) {
            // The delegates are combined, so the caller's callback runs first and
            // onAppUserRecieved after it, within the same invocation; the combined delegate exists
            // only inside this method.
            callback += onAppUserRecieved;
            getProfiles(new string[]{getUserNetworkId()}, callback);
        }
        
        private void onAppUserRecieved(List<SocApiUser> users) {
            // An empty list leaves _soc_user unchanged.
            if(users.Count > 0) _soc_user = users[0];
        }
        
        public void getAppFriends(SocApiArrayListDelegate callback) {
            // A fixed id list; getAllFriends uses a longer list with extra ids.
            callback(new ArrayList {"1", "2", "3", "4", "5", "3926747", "3926748", "18084196", "212003241", "11336093", "90570171", "1077055", "97621341223"});
        }
        
        public void getAllFriends(SocApiUserListDelegate callback) {
            getProfiles(new string[]{
                "1",
                "2",
                "3",
                "4",
                "5",
                "6",
                "7",
                "3926747",
                "3926748",
                "18084196",
                "212003241",
                "11336093",
                "90570171",
                "1077055",
                "157459498",
                "97621341223"
            }, callback);
        }
        
        public void getProfiles(string[] uids, SocApiUserListDelegate callback) {
            List<SocApiUser> users = new List<SocApiUser>();
            foreach(string uid in uids) {
                SocApiUser user = new SocApiUser();
                // Each profile is synthetic: "Player" as first name, the uid as last name, and
                // empty sex and birth date.
                user.first_name = "Player";
                user.network_id = uid;
                user.last_name  = uid;
                user.photo      = "http://i508.mycdn.me/res/stub_50x50.gif";
                user.sex        = string.Empty;
                user.bdate      = string.Empty;
                
                users.Add(user);
            }
            
            callback(users);
        }
        
        public void showInviteWindow() {}
        
        public void sendNoticeOnWall(string user_id, string message, WallPostImageType image, int photo_id, SocApiDataDelegate onOK) {}
        
        public void userInGroup(BooleanDelegate callback, string user_id, string group_id) {
            callback(true);
        }
        
        public void getUserSettings(SimpleDelegate callback) {
            callback();
        }
        
        public void checkPermisions(SimpleDelegate callback) {
            callback();
        }

        public void setStatus(string status) {
        }
        
        public void showPaymentOrOrderBox(string needReals, int golds, string orderItem, string orderType, string payment_text, SimpleDelegate callback) {
            // Only the item, type and callback are forwarded; needReals, golds and payment_text
            // are dropped.
            showOrderBox(orderItem, orderType, callback);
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
        
        public string auth_key {
            get { return string.Empty; }
        }
        
        public string getLanguage() {
            return "ru";
        }
        
        public void showEarnPaymentBox() {
            
        }
        
        public void sendRequest(string message, string uid = "", SocApiUserListDelegate selected_friends = null) {
        }
        
        public void sendRequestAll(string message, string[] uids) {
        }
        
        public void addRequestParams(Hashtable data) {
            // Unlike MobileNetwork, user_id is always sent and comes directly from
            // Config.viewer_id; auth_key is empty, and no device_id or version is added.
            data["user_id"] = Config.viewer_id;
            data["auth_key"] = auth_key;
        }
        
        public void go_faq(string url) {
            // Opens the given url externally.
            Application.OpenURL(url);
        }
        
        public void go_support() {
            string utility_mail = SharedConfig.support_email;
            
            string mail_title = MyEscapeURL(LanguageManager.get_key("support_email_title"));
            string mail_text  = MyEscapeURL(DORDAVIOSocApi.get_support_text());
            
            // Builds a mailto link with an escaped subject and body, so spaces reach the mail
            // client as %20 rather than '+'.
            Application.OpenURL("mailto:"+utility_mail+"?subject=" + mail_title + "&body=" + mail_text);
        }

        private string MyEscapeURL (string url) {
            return WWW.EscapeURL(url).Replace("+","%20");
        }
        
        public SocApiUser soc_user {
            get { return _soc_user; }
        }
        
        public string getCostText(Hashtable item) {
            // Reads the item's "price" key directly, and gives an empty string when it is absent.
            return RtsHash.get_string(item, "price", string.Empty);
        }
    }
}
