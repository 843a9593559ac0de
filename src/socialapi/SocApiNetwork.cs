/*
 * The contract each network adapter fulfils so that DORDAVIOSocApi can call one set of methods.
 * Plain getters give ids, language and auth data. The friend, permission, group, wall and payment
 * calls report back through the callback types declared in socialapi.
 */
using System.Collections;

namespace socialapi {
	/// <summary>
	/// What every social network (VK, OK, mobile, none) offers to DORDAVIOSocApi.
	/// </summary>
	public interface SocApiNetwork {
		void on_init();
		string getUserNetworkId();
		string getLanguage();
		void saveAuthData(string user_id, string key);
		void addRequestParams(Hashtable data);
		void checkPermisions(SimpleDelegate callback);
		void getAppUserInfo(SocApiUserListDelegate callback);
		void getAppFriends(SocApiArrayListDelegate callback);
		void getAllFriends(SocApiUserListDelegate callback);
		void showInviteWindow();
		/// <summary>
		/// uid and selected_friends are optional, so callers may leave out either or both.
		/// </summary>
		void sendRequest(string message, string uid = "", SocApiUserListDelegate selected_friends = null);
		void sendNoticeOnWall(string user_id, string message, WallPostImageType image, int photo_id, SocApiDataDelegate onOK);
		void userInGroup(BooleanDelegate callback, string user_id, string group_id);
		void setStatus(string status);
		void showPaymentOrOrderBox(string needReals, int golds, string orderItem, string orderType, string payment_text, SimpleDelegate callback);
		string getCostText(Hashtable item);
		void go_faq(string url);
		void go_support();
		string ad { get; }
		string auth_key { get; }
		string ref_type { get; }
		string referrer { get; }
		string unique_invite_tag { get; }
		SocApiUser soc_user { get; }
	}
}
