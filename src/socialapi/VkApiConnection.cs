/*
 * Serialises VK JavaScript API calls from a web build. Each call to api is queued, and only one at
 * a time is passed to the page's "VkApi" function through Application.ExternalCall. The page's
 * answer comes back through VkApiWrapper.handle_responce, which passes it to the current request's
 * callbacks and then sends the next request. The constructor registers this connection with the
 * wrapper singleton so answers reach it. callMethod skips the queue and tracks no answer.
 */
using UnityEngine;
using System.Collections;

namespace socialapi
{
    public class APIConnection : EventDispatcher {

        private Queue request_queue;
        private VkAPIRequest current_request;

        public APIConnection () {
            request_queue = new Queue();
            VkApiWrapper.Instance.api_con = this;
        }

        public void api(string method, Hashtable prms, SocApiDataDelegate on_complite = null, SocApiDataDelegate on_error = null) {
            VkAPIRequest request = new VkAPIRequest(method, prms, on_complite, on_error);
            request_queue.Enqueue(request);
            next_request();
        }

        /// <summary>
        /// A non-null current_request means a call is still waiting for its answer, so nothing else
        /// is sent.
        /// </summary>
        private void next_request () {
            if (current_request != null) {
                return;
            }

            if (request_queue.Count > 0) {
                current_request = request_queue.Dequeue() as VkAPIRequest;
                if (current_request != null) {
                    Application.ExternalCall("VkApi", current_request.method, current_request.prms.toJson());
                }
            }
        }

        public void callMethod(string method, Hashtable prms = null) {
            Application.ExternalCall("VkMethod", method, prms.toJson());
        }

        /// <summary>
        /// A "response" key goes to on_complite. Otherwise on_error runs only when an "error" key
        /// exists, and any other answer reaches no callback. In every case the slot is cleared and
        /// the next queued call is sent.
        /// </summary>
        public void handle_responce(Hashtable data) {
            if (current_request != null) {
                if (data.ContainsKey("response")) {
                    if (current_request.on_complite != null) {
                        current_request.on_complite(data["response"]);
                    }
                } else {
                    if (current_request.on_error != null) {
                        if (data.ContainsKey("error")) {
                            current_request.on_error(data["error"]);
                        }
                    }
                }
            }
            current_request = null;

            next_request();
        }
    }

    /// <summary>
    /// One queued VK call with its parameters and optional callbacks.
    /// </summary>
    public class VkAPIRequest {
        public string method;
        public Hashtable prms;
        public SocApiDataDelegate on_complite;
        public SocApiDataDelegate on_error;

        public VkAPIRequest(string method, Hashtable prms, SocApiDataDelegate on_complite = null, SocApiDataDelegate on_error = null) {
            this.method = method;
            this.prms = prms;
            this.on_complite = on_complite;
            this.on_error = on_error;
        }
    }
}
