/*
 * A clan hall whose shadow covers its full cell footprint, shifted by 0.7 per width unit, with its
 * own select sound.
 */
using UnityEngine;

public class HumanClanhallControllerBase : ClanHallBuildingBase 
{

	public override Vector3 shadow_size
	{
		get
		{
			return new Vector3(width*Config.CELL_SIZE,0,height*Config.CELL_SIZE);
		}
	}

	public override Vector2 shadow_margin
	{
		get
		{
			return new Vector2(width*0.7f,-2);
		}
	}

	protected override void play_select_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("zal_klanov",object_transform.position);
	}
}
