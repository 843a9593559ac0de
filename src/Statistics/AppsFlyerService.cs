/*
 * Statistics service backed by the AppsFlyer SDK. Init reads the key and app id, requests
 * conversion data callbacks and tracks the launch. Purchases become a rich purchase event, and the
 * other hooks do nothing.
 */
using System.Collections;
using System.Collections.Generic;

namespace Statistics
{
	public class AppsFlyerService : StatisticalService
	{
		protected override Hashtable config => HardConfig.statistics_apps_flyer;

		public AppsFlyerService()
		{
		}

		protected override void DoInit()
		{
			// The config value is cast to string, so a non-string entry would throw.
			string text = (string)config["dev_key"];
			AppsFlyer.setAppsFlyerKey(text);
			AppsFlyer.setAppID(HardConfig.bundle_id);
			AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
			AppsFlyer.trackAppLaunch();
		}

		public override void reset()
		{
		}

		public override void add_debug_info(Hashtable data)
		{
		}

		public override void update_user_id(string user_id)
		{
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

		public override void on_launch()
		{
		}

		public override void track_payment(string key, string item_id, float real, int virt)
		{
			// Revenue is formatted with `real.ToString()` under the current culture, the currency
			// is always USD, and the virtual amount is not sent.
			Dictionary<string, string> eventValues = new Dictionary<string, string>
			{
				{
					"af_content_id",
					item_id
				},
				{
					"af_content_type",
					key
				},
				{
					"af_revenue",
					real.ToString()
				},
				{
					"af_currency",
					"USD"
				}
			};
			AppsFlyer.trackRichEvent("af_purchase", eventValues);
		}

		public override void track_validation_payment(object data, Hashtable good)
		{
		}
	}
}
