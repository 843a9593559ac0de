/*
 * Overrides shadow_style to return BuildingShadowManager.NONE, and keeps all other base behavior.
 */
using UnityEngine;

public class HumanTeleTrap : HumanTeleTrapControllerBase
{
	protected override Vector2 shadow_style
	{
		get
		{
			return BuildingShadowManager.NONE;			
		}
	}
}
