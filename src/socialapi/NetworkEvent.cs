/*
 * Event for the socialapi layer carrying an optional untyped param. clone gives the copy the same
 * param object, and ToString prints param, showing nothing when it is null.
 */
namespace socialapi
{
	public class NetworkEvent : SimpleEvent
	{
		public NetworkEvent(string type, object param = null) : base(type)
		{
			this.param = param;
		}

		public override SimpleEvent clone()
		{
			return new NetworkEvent(this.type, this.param);
		}

		public override string ToString()
		{
			return string.Format("[{0}] {1} - {2}", "NetworkEvent", this.type, this.param);
		}

		/// <summary>
		/// These type strings are static fields rather than const, so they can be reassigned at run
		/// time, and a listener only matches when it uses the current value.
		/// </summary>
		public static string API_READY = "api_ready";

		public static string INIT_OK = "init_ok";

		public static string INIT_FAIL = "init_fail";

		public static string AUTH_OK = "auth_ok";

		public static string UPDATE_USER = "update_user";

		public static string FRIENDS_APP_LIST_LOADED = "friends_app_list_loaded";

		public static string FRIENDS_LIST_LOADED = "friends_list_loaded";

		public static string LANG_READY = "lang_ready";

		public static string STATUS_SET = "status_set";

		public object param;
	}
}
