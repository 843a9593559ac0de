/*
 * An altar building that shows its light child while producing and plays its own select sound.
 */
using UnityEngine;

public class HumanAltarControllerBase : AltarBase 
{

	private GameObject _light;
	
	public override void on_prefab_loaded()
	{
		base.on_prefab_loaded();
		
		// The light is looked up once after the prefab loads and stays hidden until tick updates
		// it.
		_light = _prefab.Find("light").gameObject;
		_light.SetActive(false); 
	}
	
	protected override void play_select_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("elite_kazarma",object_transform.position);
	}

	protected override void tick()
	{
		base.tick();

		// The light is only touched once a prefab exists.
		if(_prefab)
		{
			_light.SetActive(producing);
		}
	}
}
