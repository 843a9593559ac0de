/*
 * Bridges the game to a social API running in the hosting web page. init_api asks the page to
 * initialize and passes this object's hierarchy path; the private callback methods have no C#
 * callers and are reached by name from the page, turning replies into events on a dispatcher that
 * Awake creates. Api requests instead run through LoaderOk coroutines, with results routed back
 * through LoadedHandler.
 */
using UnityEngine;
using System.Collections;

namespace socialapi.Ok {
    public class FAPIWrapper : MonoSingleton<FAPIWrapper> 
    {
        public const string FAPIConnectedEvent = "fapiConnected";
        public const string FAPIConnectErrorEvent = "fapiConnectError";
        public const string FAPICallbackEvent = "fapiCallback";

        private EventDispatcher _dispatcher;
        private string _apiConnection;
        
        void Awake()
        {
            _dispatcher = new EventDispatcher();
        }

        public void init_api(string api_connection)
        {
			Application.ExternalCall("InitializeFAPI", api_connection, transform.GetPath());    
        }

        #region Connecting and Authorizing

        /// <summary>
        /// Needs Awake to have run, since the dispatcher is created there.
        /// </summary>
        public void AddEventListener(string type, EventDispatcherDelegate handler) {
            _dispatcher.addEventListener(type, handler);
        }
        public void RemoveEventListener(string type, EventDispatcherDelegate handler) {
            _dispatcher.removeEventListener(type, handler);
        }

        private void FAPICallback(string json)
        {
            RtsDebug.Log("FAPICallback", json);
            // The JSON must hold method and result keys; a missing one makes ToString throw before
            // any event is sent.
            Hashtable tabl = json.hashtableFromJson();
            _dispatcher.dispatchEvent(
                new FAPIEvent(FAPICallbackEvent, 
                    tabl["method"].ToString(), tabl["result"].ToString(), tabl["data"]));
        }

        private void FAPIInited(string responce)
        {
            RtsDebug.Log("FAPIInitCallback", responce);
            _dispatcher.dispatchEvent(new SimpleEvent(FAPIConnectedEvent));
        }

        private void FAPIInitError(string responce)
        {
            RtsDebug.Log("ErrorInitCallback", responce);
            _dispatcher.dispatchEvent(new SimpleEvent(FAPIConnectErrorEvent));
        }

        private void FAPIEvent(string json) {
            Hashtable tabl = json.hashtableFromJson();
            string ok_event = tabl["event"].ToString();
            // Only the od_like event is forwarded, as a single quest event; all others are
            // ignored.
            if (ok_event == "od_like") {
                QuestManager.add_event(ok_event, string.Empty, 1, 0, "add");
            }
        }
        #endregion

        #region Requesting

        public void Api(string request, SocApiDataDelegate completeHandler, SocApiDataDelegate errorHandler = null) {
            Debug.Log("Requese OK API " + request);
            LoaderOk loader = new LoaderOk(request, LoadedHandler, completeHandler, errorHandler);
            StartCoroutine(loader.Load());
        }

        private void LoadedHandler(object data) {
            LoaderOk _loader = data as LoaderOk;
            WWW _www = _loader.Content;
            
            // Errors go to ErrorHandler only when one was given; without it the response text goes
            // to CompleteHandler even on failure.
            if (!string.IsNullOrEmpty(_www.error) && _loader.ErrorHandler != null) {
                Debug.Log(_www.error);
                _loader.ErrorHandler(_www.error);
            } else {
                Debug.Log(_www.text);
                _loader.CompleteHandler(_www.text);
            }
            
            // The loader is destroyed after either handler returns.
            _loader.Destroy();
            _loader = null;
        }

        #endregion
    }
}
