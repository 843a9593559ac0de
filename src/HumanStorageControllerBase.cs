/*
 * A storage building whose bar child scales along z to show fill. update_prefab records the target
 * fill, and Update eases the bar toward it each frame. Below level 6, the shadow size and margin
 * use custom values.
 */
using UnityEngine;

public class HumanStorageControllerBase : StorageBase 
{

	
	private Transform _bar_transform;
	
	private float _percents;
	private float _new_percents;
	
	public override void on_materials_loaded()
	{
		base.on_materials_loaded();
		_bar_transform = _prefab.FindChild("bar");
		
		// -0.1 is a sentinel for "not yet sized", so the first Update snaps the bar straight to
		// the target.
		_percents = -0.1f;
	}
	
	protected override void update_prefab(float percents)
	{
		_new_percents = percents;
	}
	
	private void Update()
	{
		if(_bar_transform)
		{
			if(_percents == -0.1f)
			{
				_percents = _new_percents;
				_bar_transform.localScale = new Vector3(1,1,_percents);			
			}
			else
			if(_percents != _new_percents) 
			{
				float t = _percents > _new_percents ? _percents - _new_percents : _new_percents - _percents;
				// The step grows as the gap shrinks. Once deltaTime exceeds the gap, Lerp clamps
				// its factor and the bar reaches the target.
				_percents = Mathf.Clamp(Mathf.Lerp(_percents, _new_percents, 1 * Time.deltaTime / t), 0, 1);
				_bar_transform.localScale = new Vector3(1,1,_percents);		
			}
		}
	}

	public override Vector3 shadow_size
	{
		get
		{
			int lvl = base_class.level;
			// Below level 6 the shadow covers 90 percent of the footprint. From level 6 up, it
			// defers to the base.
			if(lvl < 6)
			{
				return new Vector3(width*Config.CELL_SIZE*0.9f,0,height*Config.CELL_SIZE*0.9f);
			}
			else
			{
				return base.shadow_size;
			}
		}
	}

	public override Vector2 shadow_margin
	{
		get
		{
			int lvl = base_class.level;
			if(lvl < 6)
			{
				return new Vector2(0.7f,-0.71f);
			}
			else
			{
				return base.shadow_margin;
			}
		}
	}
}
