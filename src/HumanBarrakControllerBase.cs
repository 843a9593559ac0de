/*
 * A barracks factory that shows three light children while producing, shapes its shadow from its
 * cell footprint, and picks its select sound from the producing or upgrading state.
 */
using UnityEngine;

public class HumanBarrakControllerBase : UnitsFactoryBase 
{

	private GameObject _light_a;
	private GameObject _light_b;
	private GameObject _light_door;

	public override void on_prefab_loaded()
	{
		base.on_prefab_loaded();
		
		// All three lights are found once after the prefab loads and start hidden. tick then
		// mirrors producing onto each of them.
		_light_a = _prefab.Find("light_a").gameObject;
		_light_a.SetActive(false); 

		_light_b = _prefab.Find("light_b").gameObject;
		_light_b.SetActive(false); 
		
		_light_door = _prefab.Find("door_light").gameObject;
		_light_door.SetActive(false); 
	}

	protected override void tick()
	{
		base.tick();

		if(_prefab)
		{
			_light_a.SetActive(producing);
			_light_b.SetActive(producing);
			_light_door.SetActive(producing);
		}
	}

	public override Vector3 shadow_size
	{
		get
		{
			// Shadow depth is 60 percent of the footprint. Example: width 3, height 3 and cell
			// size 2 give 6 by 3.6.
			return new Vector3(width*Config.CELL_SIZE,0,height*Config.CELL_SIZE*0.6f);
		}

	}

	public override Vector2 shadow_margin
	{
		get
		{
			return new Vector2(width*0.7f,-4);
		}
	}

	protected override void play_select_sound()
	{
		if(producing || is_upgrading)
		{
			MonoSingleton<SoundManager>.Instance.play("kazarma_process",object_transform.position);
		}
		else
		{
			MonoSingleton<SoundManager>.Instance.play("kazarma_idle",object_transform.position);
		}
	}
}
