/*
 * Offers to finish a building's upgrade for gold. init_dialog shows the building's current finish
 * cost, together with the caller's title, description and optional icon, and the buy button runs
 * the caller's callback and closes every dialog. Update keeps the price current as progress moves,
 * and it closes the dialogs once the building is gone or no longer upgrading. Opening the dialog
 * plays the warning sound.
 */
using UnityEngine;
using System.Collections;

public class SpeedUpProductionDialog : GenericBaseDialog< SpeedUpProductionDialog >  
{
	// -------------------------------------------------------------------------
	#region Static
	
	public static string get_prefab_path ()
	{
		return "Dialogs/SpeedUpProductionDialog";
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
	private BuildingBase _blb_to_finish;
	
	public UILabel button_text;
	private float _progress;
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
		_blb_to_finish = param["building"] as BuildingBase;
		_callback = param["callback"] as SimpleDelegate;
		// The starting price comes from the building when the dialog opens; Update later rewrites
		// button_text.
		base.setup_button(buy_btn, "on_buy", _blb_to_finish.get_finish_gold_cost().ToString(), "text");
		text.text = param["description"].ToString();
		title.text = param["title"].ToString();
		if (param["icon"] != null) 
		{
			icon.PixelPrefect();
			icon.depth = 3;
			icon.SetupIcon(param["icon"].ToString(), Config.gui_manager.icons_atlas);
		}
		if(param.ContainsKey("hide_close"))
			close_btn.gameObject.SetActive(false);
	}
	
	private void on_buy()
	{
		if(_callback != null)
			_callback();
        close_all();
	}

	private void on_finish_build()
	{
		close_all();
	}
	
	private void Update()
    {
		// Unity's object test treats a destroyed building as missing, so the dialog closes then
		// too.
		if(!_blb_to_finish || !_blb_to_finish.is_upgrading)
		{
			on_finish_build();
			return;
		}
		// _progress starts at 0, so the first frame with nonzero progress already refreshes the
		// price.
		if(this._progress != _blb_to_finish.progress)
		{
			this.button_text.text = this._blb_to_finish.get_finish_gold_cost().ToString();
			this._progress = this._blb_to_finish.progress;
		}
    }
	
	public override void play_open_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("gui/warning");
	}
	#endregion
	
	// -------------------------------------------------------------------------
	public override bool animate 
	{
		get { return true; }
	}
}
