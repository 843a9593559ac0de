/*
 * Integration of type "gpg" on the network's system_api. Its display name is an on or off label
 * that reflects whether it is fully integrated.
 */
using UnityEngine;
using socialapi;

public class IntegrationGPG : IntegrationBase
{
	public IntegrationGPG () : base()
	{
	}
	
	public override string type
	{
		get { return "gpg"; }
	}

	public override IMobileApi api
	{
		get { return network.system_api; }
	}

	public override string display_name
	{
		get { return Singleton<IntegrationManager>.Instance.is_full_integrated(type) 
			? LanguageManager.get_key("settiong_menu_integration_on") 
			: LanguageManager.get_key("settiong_menu_integration_off"); }
	}
}
