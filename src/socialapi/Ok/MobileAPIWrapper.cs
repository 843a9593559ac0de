/*
 * Holds the OK OAuth session, persists it in PlayerPrefs and runs API requests. The token and
 * secret key live in static fields, and PlayerPrefs stores them along with the server time of the
 * save. Authorize opens a web view on the authorization page, and page loads are watched until one
 * lands on the redirect URI. That URL's fragment is parsed for the token or an error, the token is
 * stored, and the pending callback fires once. AddRequest queues Request objects, and a single
 * coroutine runs them one after another in arrival order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace socialapi.Ok
{
    public class MobileAPIWrapper : MonoSingleton<MobileAPIWrapper>
    {
        private const string SCOPE_VALUABLE_ACCESS = "VALUABLE_ACCESS";
        private const string RESPONSE_TYPE_TOKEN = "token";
        private const string AUTH_LAYOUT = "m";

        private const string PREFS_ACCESS_TOKEN = "mobile_ok_api_access_token";
        private const string PREFS_SESSION_SECRET_KEY = "mobile_ok_api_session_secret_key";
        private const string PREFS_SAVE_TIME = "moble_ok_api_save_time";

        public static string accessToken;
        public static string sessionSecretKey;

        /// <summary>
        /// With response_type=token the result comes back in the fragment of the redirect URL,
        /// which is why GetURLParameters reads the text after '#'.
        /// </summary>
        private string AuthorizationURL
        {
            get { return string.Format(
                "https://www.odnoklassniki.ru/oauth/authorize" + "?client_id={0}"
                    + "&" + "scope={1}"
                    + "&" + "response_type={2}"
                    + "&" + "redirect_uri={3}"
                    + "&" + "layout={4}"
                    , AppID
                    , SCOPE_VALUABLE_ACCESS
                    , RESPONSE_TYPE_TOKEN
                    , RedirectURI
                    , AUTH_LAYOUT)
                ;
            }
        }

        /// <summary>
        /// True while the ProcessRequest coroutine is running, so AddRequest never starts a second
        /// one.
        /// </summary>
        private bool processingRequest;
        private Queue<Request> requests = new Queue<Request>();

        private WebViewDialog webView;

        private Dictionary<string, string> GetURLParameters(string url)
        {
            Dictionary<string, string> res = new Dictionary<string, string>();

            string fragment = url.Substring( url.IndexOf("#") + 1 );
            string[] tokens = fragment.Split(new char[]{'&'}, StringSplitOptions.RemoveEmptyEntries);
            foreach(string token in tokens) {
                string[] nameValue = token.Split(new char[]{'='});
                res.Add(nameValue[0], nameValue[1]);
            }

            return res;
        }


        public void Init ()
        {
            // The saved session is restored only when all three keys exist; otherwise the static
            // fields and authorization_time keep their current values.
            if(PlayerPrefs.HasKey(PREFS_ACCESS_TOKEN)
                && PlayerPrefs.HasKey(PREFS_SESSION_SECRET_KEY)
                && PlayerPrefs.HasKey(PREFS_SAVE_TIME)
            ){
                authorization_time = PlayerPrefs.GetInt(PREFS_SAVE_TIME);
                accessToken = PlayerPrefs.GetString(PREFS_ACCESS_TOKEN);
                sessionSecretKey = PlayerPrefs.GetString(PREFS_SESSION_SECRET_KEY);
            }
        }

        public bool IsValidSession
        {
            // The session needs both strings and must not have expired. For example, saved at 1000
            // with an expiration of 3600, it is valid while server_time is below 4600. With no
            // scene loaded, expiry is not checked.
            get { return !String.IsNullOrEmpty(accessToken) && !String.IsNullOrEmpty(sessionSecretKey)
                        && (Config.scene == null || (authorization_time + SharedConfig.ok_access_token_expiration_time > Config.scene.server_time));}
        }

        #region Application parameters
        public static string AppID { get { return SharedConfig.ok_app_id; } }
        public static string AppKey { get { return SharedConfig.ok_app_key; } }
        public static string AppSecret { get { return SharedConfig.ok_app_secret; } }
        #endregion

        #region Request Processing
        /// <summary>
        /// Requests run strictly one at a time in FIFO order. A request added while the coroutine
        /// runs is picked up by its while loop instead of starting a new coroutine.
        /// </summary>
        public void AddRequest (Request request)
        {
            requests.Enqueue(request);
            if(!processingRequest) {
                processingRequest = true;
                StartCoroutine(ProcessRequest());
            }
        }

        private IEnumerator ProcessRequest ()
        {
            while(requests.Count > 0) {
                processingRequest = true;
                Request request = requests.Dequeue();
                // Waiting for the request's own coroutine keeps the next request from starting
                // before this one has called its completion handler.
                yield return StartCoroutine(request.Process());
            }
            processingRequest = false;
        }
        #endregion

        #region Authorization
        private RequestDelegate on_authorization_complete;
        /// <summary>
        /// The callback is added with +=, so calling Authorize again before completion stacks
        /// handlers. All of them fire once and are then cleared, and each call opens a new dialog
        /// that replaces webView.
        /// </summary>
        public void Authorize (RequestDelegate on_authorization_complete)
        {
            this.on_authorization_complete += on_authorization_complete;
            webView = WebViewDialog.show_dialog();
            webView.CleanCookie();
            webView.AutoShowWhenLoaded = true;
            webView.web_view.backButtonEnable = true;
            webView.OnLoadCompleted += OnWebLoadComplete;
            webView.Load(AuthorizationURL);
        }

        private bool IsAuthorizationAnswer (string uri)
        {
            // Any loaded URL that begins with the redirect URI is treated as the OAuth answer.
            return uri.StartsWith(RedirectURI);
        }

        private void ProcessAuthorizationAnswer (string url)
        {
            Dictionary<string, string> urlParameters = GetURLParameters(url);

            // An "error" parameter reports failure and returns before the close below. The caller
            // OnWebLoadComplete then closes the view.
            if(urlParameters.ContainsKey("error")) {
                OnAuthorizationFailed(urlParameters["error"]);
                return;
            }

            // If the answer has neither an error nor both keys, no callback fires and the pending
            // one stays set; the view is still closed.
            if(urlParameters.ContainsKey("access_token") && urlParameters.ContainsKey("session_secret_key")) {
                accessToken = urlParameters["access_token"];
                sessionSecretKey = urlParameters["session_secret_key"];
                PlayerPrefs.SetString(PREFS_ACCESS_TOKEN, accessToken);
                PlayerPrefs.SetString(PREFS_SESSION_SECRET_KEY, sessionSecretKey);
                // The save time comes from the same server clock that IsValidSession compares
                // against.
                PlayerPrefs.SetInt(PREFS_SAVE_TIME, Config.scene.server_time);
                PlayerPrefs.Save();

                if(on_authorization_complete != null) {
                    on_authorization_complete(true, string.Empty);
                    on_authorization_complete = null;
                }
            }

            webView.close();
        }

        private string RedirectURI
        {
            get { return "okauth://ok"; }
        }

        /// <summary>
        /// Treats the given string as a redirect URL and hands it to the same parsing and storing
        /// path.
        /// </summary>
        private void On_Token_Secret_received (string info)
        {
            ProcessAuthorizationAnswer(info);
        }

        private void OnWebLoadComplete (string url, string error, bool success)
        {
            // The redirect is handled whatever the success flag says, because it is recognised by
            // its URL alone.
            if(IsAuthorizationAnswer(url)) {
                ProcessAuthorizationAnswer(url);
                webView.close();
            }
            
            if(success)
                return;

            // A failed load with no error text is ignored and leaves the dialog open.
            if(!string.IsNullOrEmpty(error)) {
                RtsDebug.Log("Web View", "Load Error: " + error);
                webView.close();
                OnAuthorizationFailed(error);
            }
            
        }

        /// <summary>
        /// Reports failure once and clears the callback, so a later success or error cannot call it
        /// again.
        /// </summary>
        private void OnAuthorizationFailed (string error)
        {
            if(on_authorization_complete != null) {
                on_authorization_complete(false, error);
                on_authorization_complete = null;
            }
        }
        #endregion

        /// <summary>
        /// authorization_time is not reset, but IsValidSession is already false once the strings
        /// are null.
        /// </summary>
        public void Reset ()
        {
            accessToken = null;
            sessionSecretKey = null;

            PlayerPrefs.DeleteKey(PREFS_ACCESS_TOKEN);
            PlayerPrefs.DeleteKey(PREFS_SESSION_SECRET_KEY);
            PlayerPrefs.DeleteKey(PREFS_SAVE_TIME);
            
        }

        /// <summary>
        /// Server time at which the current token was saved or restored; IsValidSession uses it to
        /// check expiry.
        /// </summary>
        private int authorization_time;

    }
}
