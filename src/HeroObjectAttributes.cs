/*
 * Hero attributes: reset scales damage and max hitpoints by the powerup bonus, and every hitpoint
 * write raises on_hitpoints_changed.
 */
using UnityEngine;


public class HeroObjectAttributes : ObjectAttributes
{
	public SimpleDelegate on_hitpoints_changed;
	public override void reset()
	{
		base.reset();
		int powerup_level = (obj as HeroBase).powerup_level;
		if(powerup_level!=0)
		{
			// Example: a bonus of 0.1 multiplies the base value by 1.1.
			damage.base_value*= (1.0f + SharedConfig.hero_powerup_attribute_bonus[powerup_level]);
			max_hitpoints.base_value*= (1.0f + SharedConfig.hero_powerup_attribute_bonus[powerup_level]);
		}
	}
		
	public override float hitpoints
	{
		get
		{
			return _hitpoints;
		}
		set
		{
			// The value is clamped to 0..max, and the callback fires even when the value is
			// unchanged.
			_hitpoints = Mathf.Clamp(value, 0, max_hitpoints.value);
			if(on_hitpoints_changed != null)
				on_hitpoints_changed();
		}
	}
}
