/*
 * Connects the game to the OK network on mobile. MobileAPIWrapper handles the OAuth login and runs
 * the API requests, and this class keeps the current user's parsed profile in app_user. init and
 * connect_after_load reuse a saved session when IsValidSession holds, while connect starts a new
 * web-view authorization. Either way, success leads to a getCurrentUser request whose JSON reply
 * is turned into a SocApiUser and announced through events. disconnect and reset clear the user
 * and dispatch ACCOUNT_CHANGE.
 */
using System.Collections;

namespace socialapi.Ok
{
    public class MobileAPI : IMobileApi
    {
        public MobileAPI () {}

        private SocApiUser app_user;

        /// <summary>
        /// Completion handler for the current-user request. A failed request or an empty body
        /// changes nothing and dispatches nothing, so app_user keeps its previous value.
        /// </summary>
        private void OnRecievedAppUserInfo(bool isSuccessful, string response)
        {
            RtsDebug.Log("Mobile OK", "Current user info request isSuccessfull = " + isSuccessful
                + " response = " + response);
            if(!isSuccessful) {
                return;
            }

            if(!string.IsNullOrEmpty(response)) {
                Hashtable profile = MiniJsonExtensions.hashtableFromJson(response);
                app_user = FetchUserInfo(profile);

                // app_user is assigned even when the parsed profile is empty, so isConnected
                // becomes true. The user-info event fires only for a non-empty profile, while
                // ACCOUNT_CHANGE fires for any non-empty response.
                if(profile.Count > 0) {
                    dispatchEvent(new MobileApiEvent(MobileApiEvent.APP_USER_INFO_RECIEVED, app_user));
                }

                dispatchEvent(new SimpleEvent(MobileApiEvent.ACCOUNT_CHANGE));


            }
        }

        private SocApiUser FetchUserInfo(Hashtable data)
        {
            SocApiUser res = new SocApiUser();

            // A missing key or a non-string value becomes an empty string through the "as string
            // ??" pattern, so none of these fields end up null.
            res.network_id = data["uid"] as string ?? string.Empty;
            res.first_name = data["first_name"] as string ?? string.Empty;
            res.last_name = data["last_name"] as string ?? string.Empty;
            res.sex = data["gender"] as string ?? string.Empty;
            res.photo = data["pic_1"] as string ?? string.Empty;
            res.bdate = data["birthday"] as string ?? string.Empty;


            // country is filled only when "location" exists and is non-null; otherwise it keeps
            // the default set by SocApiUser.
            if(data.ContainsKey("location") && data["location"] != null) {
                Hashtable location = data["location"] as Hashtable;
                res.country = location["country"] as string ?? string.Empty;
            }

            return res;
        }


        #region Authorization
        private void OnAuthorizationComplete (bool is_successful, string error)
        {
            if(is_successful) {
                RtsDebug.Log("Mobile OK", "Oauth succeeded");
                // The profile request runs only after a token has been stored, because
                // Request.CurrentUserInfo copies MobileAPIWrapper.accessToken when it is built.
                MonoSingleton<MobileAPIWrapper>.Instance.AddRequest(Request.CurrentUserInfo(OnRecievedAppUserInfo));
            } else {
                RtsDebug.Log("Mobile OK", "Failed to authorize! Error: " + error);
                Singleton<IntegrationManager>.Instance.on_fail_integration("od");
            }
        }
        #endregion


        /// <summary>
        /// Connected means a profile has been received, not merely that a token exists.
        /// </summary>
        public override bool isConnected ()
        {
            return app_user != null;
        }


        public override void init ()
        {
            MonoSingleton<MobileAPIWrapper>.Instance.Init();
            if(MonoSingleton<MobileAPIWrapper>.Instance.IsValidSession) {
                MonoSingleton<MobileAPIWrapper>.Instance.AddRequest(Request.CurrentUserInfo(OnRecievedAppUserInfo));
            }
        }

        public override void connect ()
        {
            MonoSingleton<MobileAPIWrapper>.Instance.Authorize(OnAuthorizationComplete);

        }


        public override void connect_after_load ()
        {
            MonoSingleton<MobileAPIWrapper>.Instance.Init();
            if(MonoSingleton<MobileAPIWrapper>.Instance.IsValidSession) {
                MonoSingleton<MobileAPIWrapper>.Instance.AddRequest(Request.CurrentUserInfo(OnRecievedAppUserInfo));
            }
        }

        public override void disconnect ()
        {
            app_user = null;
            // Clearing the stored token and prefs means a later init finds no valid session and
            // does not request the user again.
            MonoSingleton<MobileAPIWrapper>.Instance.Reset();
            dispatchEvent(new SimpleEvent(MobileApiEvent.ACCOUNT_CHANGE));
            Config.gui_manager.refresh_gui();
        }

        /// <summary>
        /// Unlike disconnect, this keeps the stored session and does not refresh the GUI, so a
        /// later init can still restore the login.
        /// </summary>
        public override void reset ()
        {
            app_user = null;
            dispatchEvent(new SimpleEvent(MobileApiEvent.ACCOUNT_CHANGE));
        }

        public override string account
        {
            get { return app_user == null ? string.Empty : app_user.network_id; }
        }
    }
}
