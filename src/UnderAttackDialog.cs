/*
 * Shows an under-attack notice with a countdown. When the countdown runs out, or the OK button is
 * pressed, the dialog closes and the scene logs in again.
 */
using UnityEngine;

public class UnderAttackDialog : GenericBaseDialog<UnderAttackDialog>
{
	public UIButtonMessage ok_btn;
	public UIButtonMessage close_btn;
	public UILabel title;
	public UILabel text;
	public UILabel timer;
	
	private double _total_time;
	
	//  static defs  
	public static string get_prefab_path()
	{
		return "Dialogs/UnderAttackDialog";
	}
	
	//  public defs  
	public override void Start()
	{
		base.Start();
		var panel = this.GetComponent<UIPanel>();
		panel.depth = 30;
		panel.fix_children_panels();
	}
	
	public override void init_dialog(System.Collections.Hashtable param)
	{
		setup_button(this.ok_btn, "on_ok", LanguageManager.get_key("under_attack_dialog_button"), "text");
		this.title.text = LanguageManager.get_key("under_attack_dialog_title");
		this.text.text = LanguageManager.get_key("under_attack_dialog_text");
		
		// A positive view_time, or no attack_time, gives view_time plus player_attack_time plus 10
		// seconds; otherwise the total is attack_time plus 10, so an attack_time of 45 gives 55.
		if (Config.app_user.view_time > 0 || Config.app_user.attack_time <= 0) {
			this._total_time = Config.app_user.view_time + SharedConfig.player_attack_time + 10;
		} else {
			this._total_time = Config.app_user.attack_time + 10;
		}
	}
	
	private void Update()
	{
		this._total_time -= Time.deltaTime;
		// As soon as the time drops below zero, on_ok closes the dialog and calls relogin.
		if (this._total_time >= 0d) {
			this.timer.text = StringHelper.seconds_to_time((float) this._total_time, 4, false);
		} else {
			this.on_ok();
		}
	}
	
	private void on_ok()
	{
		this.close();
		Config.scene.relogin();
	}
	
	public override bool animate { get { return true; } }
}
