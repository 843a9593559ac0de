/*
 * Purchase prompt filled from a hashtable of title, description, cost and optional icon settings.
 * Pressing buy runs the supplied callback and then closes the dialog. Opening is animated.
 */
using UnityEngine;
using System.Collections;

public class BuyDialog : GenericBaseDialog<BuyDialog>
{
	public UIButtonMessage close_btn;
	public UIButtonMessage buy_btn;
	public UILabel text;
	public UILabel title;
	public IconInstaller icon;
	public UISprite icon_frame;
	
	private string _key;
	private SimpleDelegate _callback;
	
	public static string get_prefab_path()
	{
		return "Dialogs/BuyDialog";
	}
	
	public override void Start()
	{
		setup_button(close_btn, "close");
	}
	
	public override void init_dialog(System.Collections.Hashtable param)
	{
		// Anything other than a SimpleDelegate becomes null here, and then buying only closes the
		// dialog.
		_callback = param["callback"] as SimpleDelegate;
		setup_button(buy_btn, "on_buy", (param["cost"]).ToString(), "text");
		text.text = param["description"].ToString();
		title.text = param["title"].ToString();
		if (param["icon"] != null)
		{
			icon.IconPivot = UIWidget.Pivot.Center;
			// Without an "atlas" entry, the GUI manager's shared icon atlas is used.
			icon.SetupIcon(param["icon"].ToString(), (param["atlas"] == null) ? Config.gui_manager.icons_atlas : (param["atlas"] as UIAtlas));
			icon.IconScale = new Vector3(157, 150, 1); // Размеры иконки в диалоге (cooldown_sprite)
			icon.depth = 3;
		}
		if (param["icon_frame"] != null)
		{
			icon_frame.spriteName = param["icon_frame"].ToString();
		}
		if (param.ContainsKey("hide_close"))
		{
			close_btn.gameObject.SetActive(false);
		}
		if (param.ContainsKey("button_icon"))
		{
			// The buy button must have a child named "icon" for this lookup.
			UISprite icon = buy_btn.transform.FindChild("icon").GetComponent<UISprite>();
			if (icon != null)
			{
				icon.spriteName = param["button_icon"].ToString();
			}
		}
	}
	
	virtual protected void on_buy()
	{
		if (_callback != null)
			_callback();
		close();
	}
	
	public override bool animate { get { return true; } }
}
