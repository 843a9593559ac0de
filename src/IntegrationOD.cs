/*
 * Integration of type "od", backed by the network's odnoklassniki_api, with all behavior
 * inherited.
 */
using UnityEngine;
using socialapi;

public class IntegrationOD : IntegrationBase
{
	public IntegrationOD () : base()
	{
	
	}

	public override string type
	{
		get { return "od"; }
	}
	
	public override IMobileApi api
	{
		get { return network.odnoklassniki_api; }
	}
}
