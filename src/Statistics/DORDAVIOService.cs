/*
 * DoInit hands the configured server and app key to the statistics singleton's init, and the
 * tracking overrides then call that same singleton. Launch data is assembled from the social API,
 * the friends list and the app user, while payments add an extra postback after the payment
 * itself.
 */
using System.Collections;

namespace Statistics
{
	/// <summary>
	/// Forwards launches, posts, tutorial completion and payments to the DORDAVIOStatistics singleton.
	/// Overrides with empty bodies do nothing for this service.
	/// </summary>
	public class DORDAVIOService : StatisticalService
	{
		protected override Hashtable config => HardConfig.statistic_dordavio;

		public DORDAVIOService()
		{
		}

		protected override void DoInit()
		{
			string text = (string)config["server"];
			string text2 = (string)config["app_key"];
			MonoSingleton<DORDAVIOStatistics>.Instance.init(text, text2);
		}

		public override void reset()
		{
		}

		public override void add_debug_info(Hashtable data)
		{
		}

		public override void update_user_id(string user_id)
		{
			MonoSingleton<DORDAVIOStatistics>.Instance.update_user_id(user_id);
		}

		public override bool debug
		{
			set
			{
			}
		}

		public override string session_id
		{
			set
			{
			}
		}

		public void post_event(socialapi.WallPostImageType wall_post)
		{
			// A null post is ignored.
			if (wall_post != null)
			{
				MonoSingleton<DORDAVIOStatistics>.Instance.trackPost(wall_post.name);
			}
		}

		public override void on_launch()
		{
			// The first run is labelled install and later runs click; the same label goes to both
			// trackLaunch and trackAdCompanies.
			string ad_slot = (!Config.first_run) ? "click" : "install";
			// Prefers the ad value and falls back to ref_type; null becomes an empty string so it
			// is never passed as null.
			string campaign = (!string.IsNullOrEmpty(socialapi.DORDAVIOSocApi.api.ad)) ? socialapi.DORDAVIOSocApi.api.ad : socialapi.DORDAVIOSocApi.api.ref_type;
			if (campaign == null)
			{
				campaign = string.Empty;
			}
			MonoSingleton<DORDAVIOStatistics>.Instance.trackLaunch(Config.viewer_id.ToString(), 0, 0, socialapi.FriendsAppList.appFriends.Count, string.Empty, socialapi.DORDAVIOSocApi.socApiUser.country, Config.app_user.ab_group, campaign, ad_slot);
			// The install postback is sent only on the first run.
			if (Config.first_run)
			{
				MonoSingleton<DORDAVIOStatistics>.Instance.trackPInstall(string.Empty);
			}
			MonoSingleton<DORDAVIOStatistics>.Instance.trackAdCompanies(campaign, ad_slot);
		}

		public override void track_tutorial_finished(int seconds)
		{
			MonoSingleton<DORDAVIOStatistics>.Instance.trackPostback("tutor");
		}

		public override void track_payment(string key, string item_id, float real, int virt)
		{
			// The real amount is rounded to a whole number, so 4.99 is sent as 5; the HQ level and
			// A/B group come from the current app user.
			MonoSingleton<DORDAVIOStatistics>.Instance.trackPayment(UnityEngine.Mathf.RoundToInt(real), 1, (int)Config.app_user.hq_level, true, item_id, Config.app_user.ab_group);
			MonoSingleton<DORDAVIOStatistics>.Instance.trackPostback("payment");
		}

		public override void track_app_start(bool install)
		{
		}
	}
}
