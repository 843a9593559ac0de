/*
 * Connects the base request queue to the game scene and GUI. While a request loads it shows the
 * web progress indicator if a GUI manager exists. It waits while the scene is loading a response
 * and takes the connection state and turbo data from the scene.
 */
using System;
using System.Collections;
using UnityEngine;

public class RtsRequestQueue : RequestQueue
{
	public RtsRequestQueue():base()
	{
	
	}
	
	protected override void on_load_start()
	{
	    if (Config.gui_manager)
		{
			Config.gui_manager.www_progress_visibility = true;
		}
	}
	
	protected override void on_load_end()
	{
		if (Config.gui_manager)
		{
			Config.gui_manager.www_progress_visibility = false;	
		}
	}
	
	protected override Boolean wait_for_custom_thing
	{
		get
		{
			return Config.scene.is_response_loading;
		}
	}

	protected override Hashtable get_turbo_hash()
	{
		return Config.scene.to_json_data();
	}
	
	protected override bool connected 
	{
		get
		{
			return Config.scene.is_connected;
		}
	}
}
