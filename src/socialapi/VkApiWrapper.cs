/*
 * Singleton component that the web page calls into. On Start it gives the page its scene path so
 * the page can address it. It forwards JSON answers to api_con and re-dispatches order results as
 * events on api_con. It also passes some page events to QuestManager.
 */
using UnityEngine;
using System.Collections;

namespace socialapi {
    public class VkApiWrapper : MonoSingleton<VkApiWrapper> {

        public APIConnection api_con;

        public VkApiWrapper():base() {
        
        }

        public void Start() {
            Application.ExternalCall("SetWrapperPath", gameObject.transform.GetPath());
        }

        /// <summary>
        /// api_con is set by the APIConnection constructor, so one must have been created before
        /// any answer arrives.
        /// </summary>
        public void handle_responce(string json_data) {
            Hashtable data = json_data.hashtableFromJson();
            api_con.handle_responce(data);
        }

        public void on_order_success(int order_id) {
            RtsDebug.Log("Order success", order_id);
            api_con.dispatchEvent(new SimpleEvent("onOrderSuccess"));
        }

        public void on_order_fail() {
            api_con.dispatchEvent(new SimpleEvent("onOrderFail"));
        }

        public void on_order_cancel() {
            api_con.dispatchEvent(new SimpleEvent("onOrderCancel"));
        }

        public void on_quest_finish () {
            QuestManager.add_event("finish_iframe");
        }

        private void VKEvent (string ev)
        {
            if(Config.is_connected) {
                // Only these three events count, and only while connected; any others are ignored.
                if(ev == "vk_menu" || ev == "vk_like" || ev == "vk_share") {
                    QuestManager.add_event(ev);
                }
            }
        }

    }
}
