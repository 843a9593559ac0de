/*
 * Integration of type "agc" on the network's system_api. It cannot be disconnected, so toggling it
 * while fully integrated shows a localized alert instead of disconnecting.
 */
using UnityEngine;
using System.Collections;
using socialapi;

public class IntegrationAGC : IntegrationBase
{
	public IntegrationAGC () : base()
	{
	
	}

	public override string type
	{
		get { return "agc"; }
	}

	public override IMobileApi api
	{
		get { return network.system_api; }
	}

	/// <summary>
	/// False routes toggle_integration to connect or the alert, never to disconnect.
	/// </summary>
	public override bool can_disconect
	{
		get { return false; }
	}

	protected override void show_cant_disconnect_wnd()
	{
		Hashtable data = new Hashtable();
		data.Add("title", 		LanguageManager.get_key("game_circle_change_account_title"));
		data.Add("text", 		LanguageManager.get_key("game_circle_change_account_text"));
		
		GenericBaseDialog<AlertDialog>.show_dialog(data);
	}

	public override string display_name
	{
		get { return LanguageManager.get_key("settings_menu_agc"); }
	}
}
