/*
 * Polls a video ad API for availability and grants a reward when a video finishes. Update asks the
 * API at most once per _interval seconds while the user is a player, no tutorial runs, the device
 * is connected and no ad is known to be available. AdAvailabilityResponse and VideoCompleted set
 * the flag that stops or resumes this polling.
 */
using System.Collections;
using UnityEngine;

public class VideoAdsManager : MonoSingleton<VideoAdsManager>
{
	/// <summary>
	/// Time.time after which the next check may run; starting at zero makes the first eligible
	/// frame check at once.
	/// </summary>
	private float _tick_timer;
	private float _interval = 10f;
	private bool _ad_avaliable;
	private VideoAdsAPI api;
	private void Awake()
	{
		this.api = new VideoAdsAPI();
		this.api.init();
	}
	private void Update()
	{
		if (Config.is_player_user() && !TutorialManager.tutorial_active && !this._ad_avaliable)
		{
			if (Config.is_connected)
			{
				if (this._tick_timer < Time.time)
				{
					this.api.CheckAdAvailable();
					this._tick_timer = Time.time + this._interval;
				}
			}
		}
	}
	public void reset()
	{
		this._ad_avaliable = false;
	}
	public void show_ad()
	{
		this.api.ShowAd();
	}
	private void session_started()
	{
	}
	public void AdAvailabilityResponse(bool status)
	{
		this._ad_avaliable = status;
		if (Config.is_connected)
		{
			Config.gui_manager.screen_panel.refresh();
		}
	}
	public bool ad_avaliable
	{
		get
		{
			return this._ad_avaliable;
		}
	}
	public void VideoCompleted(VideoAdProvider provider)
	{
		// Clearing the flag lets Update resume polling.
		this._ad_avaliable = false;
		Config.gui_manager.screen_panel.refresh();
		Hashtable param = SharedConfig.video_ads_reward;
		Hashtable drop = Config.reward_manager.get_drop("pick", param["reward"] as RewardData, 1f);
		// The gold shown comes from a locally computed drop; the reward request queued below
		// carries no amount.
		int num = (int)drop["gold"];
		Vector3 localPosition = Config.gui_manager.screen_panel.video_ad_btn.gameObject.transform.localPosition;
		// Places the floating text 50 units left of the ad button.
		localPosition.x -= 50f;
		Config.gui_manager.spawn_float_text_with_icon(Config.gui_manager.screen_panel.cachedGameObject, LanguageManager.get_key("gold_common", new object[]
		{
			"+" + num
		}), 15, Color.green, localPosition, Config.gui_manager.gui_atlas, "icon_hud_gold", new Vector2(40f, 40f));
		Config.request_queue.add_queued_command("video_ad_reward", null, null, null);
		StatisticsManager.track_video_ads(num, StatisticsManager.get_video_ad_provider_name(provider));
	}
	public void ReportPurchases(GooglePurchase purchase, GoogleSkuInfo product_info)
	{
		this.api.ReportPurchase(purchase, product_info);
	}
	private void OnDisable()
	{
		this.api.RemoveListeners();
	}
}
