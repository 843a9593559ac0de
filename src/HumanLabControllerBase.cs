/*
 * A laboratory that lights one child while producing, casts a shadow over its full footprint, and
 * picks a process or idle select sound by its producing or upgrading state.
 */
using UnityEngine;

public class HumanLabControllerBase : UpgradesLaboratoryBase 
{

	private GameObject _light;
		
	public override void on_prefab_loaded()
	{
		base.on_prefab_loaded();
		
		// The light is found once after the prefab loads and stays hidden until tick mirrors
		// producing onto it.
		_light = _prefab.Find("light").gameObject;
		_light.SetActive(false); 
	}
	
	protected override void tick()
	{
		base.tick();

		if(_prefab)
		{
			_light.SetActive(producing);
		}
	}

	public override Vector3 shadow_size
	{
		get
		{
			return new Vector3(width*Config.CELL_SIZE*1.0f,0,height*Config.CELL_SIZE*1.0f);
		}
	}
	
	public override Vector2 shadow_margin
	{
		get
		{
			// Example: width 4 gives a margin of (2.8, -4).
			return new Vector2(width*0.7f,-4);
		}
	}

	protected override void play_select_sound()
	{
		if(producing || is_upgrading)
		{
			MonoSingleton<SoundManager>.Instance.play("laboratory_process",object_transform.position);
		}
		else
		{
			MonoSingleton<SoundManager>.Instance.play("laboratory_idle",object_transform.position);
		}
	}
}
