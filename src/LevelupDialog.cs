/*
 * Shows the level-up reward dialog. init_dialog needs a "level" entry in param; it looks up that
 * level's reward, or "default" when the level has none, and fills one reward container per dropped
 * entry. show slides the content down and sets _showed, which starts Update's pulsing overlay. On
 * desktop the share button posts a level-up notice to the social wall before closing; on mobile it
 * only closes.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;
using socialapi;

public class LevelupDialog : GenericBaseDialog<LevelupDialog>
{
	public UILabel level_label;
	public UILabel text_label;
	public UILabel reward_label;
	public UITexture overlay;
	public UIButtonMessage close_btn;
	public UIButtonMessage share_btn;
	public GameObject[] rewards;

	public static string get_prefab_path()
	{
		return "Dialogs/LevelupDialog";
	}

	public override void Start()
	{
		base.Start();
		setup_button(close_btn, "close");
		text_label.text								= LanguageManager.get_key("levelup_dialog_text");
		reward_label.text							= LanguageManager.get_key("levelup_dialog_reward");
		if (Config.is_mobile)
			setup_button(share_btn, "on_post", LanguageManager.get_key("levelup_dialog_no_share"), "text");
		else
			setup_button(share_btn, "on_post", LanguageManager.get_key("levelup_dialog_share"), "text");
	}

	private void on_post()
	{
		if (!Config.is_mobile)
		{
			// Fullscreen is left before the wall post is sent.
			if (Screen.fullScreen)
				Screen.fullScreen = false;
			var post_item 							= PostsList.POST_LEVELUP;
			post_item.set_random_photo();
			post_item.process_wall_text(level_label.text);
			DORDAVIOSocApi.api.sendNoticeOnWall(DORDAVIOSocApi.network_user_id, post_item.wall_text, post_item, 0, on_post_ok);
		}
		close();
	}
	private void on_post_ok(object data)
	{
		DORDAVIOStatistics.Instance.trackPost(PostsList.POST_LEVELUP.name);
	}

	public override void init_dialog(Hashtable param)
	{
		int level                 = (int)param["level"];
		level_label.text          = level.ToString();
		// Levels without their own entry fall back to the "default" reward.
		var key                   = SharedConfig.levels_rewards.ContainsKey(level.ToString()) ? level.ToString() : "default";
		var reward                = (SharedConfig.levels_rewards[key] as Hashtable)["reward"] as RewardData;
		var rew                   = Config.reward_manager.get_drop("pick", reward, 1.0f);
		int i = 0;
		// Entries fill rewards in enumeration order, so rewards needs at least as many containers
		// as the drop has entries.
		foreach (DictionaryEntry dic_item in rew)
		{
			init_reward(dic_item.Key.ToString(), (int)dic_item.Value, rewards[i]);
			i++;
		}
	}

	private void init_reward(string item_name, int value, GameObject container)
	{
		var icon = container.transform.Find("icon").GetComponent<UISprite>();
		var count = container.transform.Find("count").GetComponent<UILabel>();

		count.text = StringHelper.format_cost(value, " ");

		// Only "gold" and "money" set an icon; any other name keeps the prefab's sprite.
		switch (item_name)
		{
			case "gold":
			    icon.spriteName						= "icon_hud_gold_large";
				break;

			case "money":
			    icon.spriteName						= "icon_hud_money_large";
				break;
		}
	}

	public override void show()
	{
		content.cachedTransform.localPosition 		= new Vector3(0, Screen.height, -1.0f);
		overlay.color								= Color.black;
		// Content moves from Screen.height to y = -62 over 0.35 s while the overlay fades from
		// black to grey.
		HOTween.To(content.cachedTransform, 0.35f, "localPosition", new Vector3(0, -62, -1.0f));
		HOTween.To(overlay,  0.35f, "color", new Color(0.42f, 0.42f, 0.42f));
		_showed 									= true;
	}

	public override void play_open_sound()
	{
		SoundManager.Instance.play("level_up");
	}

	void Update()
	{
		if (_showed)
		{
			float sin								= Mathf.Sin(Time.time);
			// s ranges from 0 to 200 as sin goes from -1 to 1, so the overlay grows and shrinks
			// around its scaled base size.
			float s									= 100.0f + 100.0f * sin;
			overlay.width							= Mathf.RoundToInt(2048 * Config.gui_manager.current_scale + s);
			overlay.height							= Mathf.RoundToInt(1564 * Config.gui_manager.current_scale + s);
			// At |sin| = 1 the colour is 0.42 grey, and at sin = 0 it is 0.6 grey.
			overlay.color							= Color.Lerp(new Color(0.6f, 0.6f, 0.6f), new Color(0.42f, 0.42f, 0.42f), Mathf.Abs(sin));
		}
	}
}
