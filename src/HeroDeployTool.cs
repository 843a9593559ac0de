/*
 * Deploys a hero. A click on a deployable spot queues a deploy_hero command, switches the field to
 * deploy_tool and notifies the callback.
 */
using UnityEngine;
using System.Collections;

public class HeroDeployTool : HeroAttackTool {

	public HeroDeployTool(){
	}

	public override void init( Baseclass sub_tool, Hashtable prms)
	{
		base.init( sub_tool, prms);
	}

	protected override void place_unit( float x, float y ){

		if( field.can_place_deploy_unit(x,y) )
		{
			Config.request_queue.add_queued_command( "deploy_hero", new Hashtable(){
			
				{ "hero_id", _hero.HeroId },
				{ "x", (int)(x*5f) },
				{ "y", (int)(y*5f) }
			}, null, null );

			Config.field.set_tool("deploy_tool");
			if (callback!=null && callback.Target!=null)
				callback(null);
		}
	}


	public override void process_mouse_down( float x, float y ){
		if(process_revert_unit()){
			return;
		}
		base.process_mouse_down( x, y );
	}

	// 已经在cursor中实现
	public override void process_float_move( float x, float y ){
	}

}
