/*
 * A confirmation dialog with one action button. The caller supplies the title, description,
 * optional icon and callback, and the button runs the callback and then closes every dialog. The
 * button shows the "gold" value from param when one is given, and a localized OK otherwise.
 */
using UnityEngine;
using System.Collections;

public class SpeedUpClanHelp : GenericBaseDialog< SpeedUpClanHelp >  
{
	// -------------------------------------------------------------------------
	#region Static
	
	public static string get_prefab_path ()
	{
		return "Dialogs/SpeedUpClanHelpDialog";
	}
	
	#endregion
	
	// -------------------------------------------------------------------------
	#region Fields
	
	public UIButtonMessage close_btn;
	public UIButtonMessage buy_btn;
	public UILabel		   text;
	public UILabel		   title;
	public IconInstaller   icon;
	
	private SimpleDelegate _callback;
	
	public UILabel button_text;
	#endregion
	
	// -------------------------------------------------------------------------
	#region Methods
	
	#region Events
	
	public override void Start ()
	{
		base.setup_button (close_btn, "close");
	}
	
	#endregion
	// -------------------------------------------------------------------------
	
	public override void init_dialog (Hashtable param)
	{		
		_callback = param["callback"] as SimpleDelegate;

		// The "gold" value is shown through ToString, so either a number or text works.
		if(param.ContainsKey("gold"))
			setup_button(buy_btn, "on_buy", param["gold"].ToString(), "text");
		else
			setup_button(buy_btn, "on_buy", LanguageManager.get_key("OK"), "text");
		
		text.text = param["description"].ToString();
		title.text = param["title"].ToString();
		if (param["icon"] != null) 
		{
			icon.PixelPrefect();
			icon.SetupIcon(param["icon"].ToString(), Config.gui_manager.icons_atlas);
		}
		// Only the presence of the key hides the close button.
		if(param.ContainsKey("hide_close"))
			close_btn.gameObject.SetActive(false);
	}
	
	private void on_buy()
	{
		// The callback is optional; every dialog closes either way.
		if(_callback != null)
			_callback();
        close_all();
	}

	// -------------------------------------------------------------------------
	#endregion
}
