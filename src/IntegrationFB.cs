/*
 * Integration of type "fb", backed by the network's facebook_api, with all behavior inherited.
 */
using UnityEngine;
using socialapi;

public class IntegrationFB : IntegrationBase
{
	public IntegrationFB () : base()
	{
	
	}

	public override string type
	{
		get { return "fb"; }
	}

	public override IMobileApi api
	{
		get { return network.facebook_api; }
	}
}
