/*
 * Shows the not-enough-gold dialog in one of two layouts. A speed-up layout is used when param
 * carries an "object" and the player has gold; otherwise mode_single hides the speed-up part and
 * repositions the remaining widgets. While the speed-up part is visible, Update closes the dialog
 * once the target is gone or nearly finished. The buy button opens the gold shop, and the speed-up
 * button calls the target's speed_up.
 */
using System.Collections;
using UnityEngine;

public class NoGoldDialog : GenericBaseDialog<NoGoldDialog>
{
	public UIButtonMessage close_btn;
	public UITexture woman_tex;
	public UIButtonMessage buy_btn;
	public UILabel singleModeLabel;
	public UIButtonMessage speed_up_btn;
	public UILabel title;
	public UILabel text_speedup;
	public UILabel speedup_timer;
	public UISprite spice_single_sprite;
	public GameObject container_buy;
	public GameObject container_speedup;

	private ISpeedUpTarget _target;

	public static string get_prefab_path()
	{
		return "Dialogs/NoGoldDialog";
	}

	public override void Start()
	{
		setup_button(close_btn, "close");
	}

	public override void init_dialog(Hashtable param)
	{
		setup_button(buy_btn, "on_buy", LanguageManager.get_key("no_gold_dialog_buy"), "text");
		// The speed-up button's label is the player's current gold amount.
		setup_button(speed_up_btn, "on_speed_up", Config.app_user.gold.ToString(), "text");
		title.text							= LanguageManager.get_key("no_gold_dialog_title");
		text_speedup.text					= LanguageManager.get_key("no_gold_dialog_text_speedup");

		if (param != null && param.ContainsKey("object") && (int)Config.app_user.gold > 0)
		{
			// The "object" entry must implement ISpeedUpTarget; otherwise _target is null and the
			// next line fails.
			_target = param["object"] as ISpeedUpTarget;
			speedup_timer.text = StringHelper.seconds_to_time(_target.speed_up_seconds, 4, false);
			singleModeLabel.text=LanguageManager.get_key("no_gold_dialog_text");
		}
		else
			mode_single();
	}

	public void Update()
	{
		if (container_speedup.activeSelf)
		{
			// The dialog closes when 2 or fewer seconds of progress remain, or when no target
			// exists.
			if (_target == null || _target.progress_time_left <= 2)
				close();
		}
	}

	private void mode_single()
	{
		container_speedup.SetActive(false);
		// The single layout uses fixed sizes and positions for the compact background.
		background.dimension				= new Vector2(585, 260);
		woman_tex.gameObject.SetActive(false);
		buy_btn.transform.localPosition		= new Vector3(0, -90, -3);
		singleModeLabel.gameObject.SetActive(true);
		title.fontSize						= 22;
		title.transform.localPosition		= new Vector3(0, 88, 0);
		singleModeLabel.text				= LanguageManager.get_key("no_gold_dialog_text");
		singleModeLabel.transform.localPosition = new Vector3(45, -5 , 0);
		close_btn.transform.localPosition	= new Vector3(242, 80, -3);
		spice_single_sprite.dimension		= new Vector2(84, 84);
		spice_single_sprite.transform.localPosition = new Vector3(-200, -4, 0);
	}

	private void on_buy()
	{
		GoldsShopDialog.show_dialog(null);
		close();
	}

	private void on_speed_up()
	{
		_target.speed_up();
		close();
	}

	public override void play_open_sound()
	{
		SoundManager.Instance.play("gui/warning");
	}
}
