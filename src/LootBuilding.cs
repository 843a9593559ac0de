/*
 * A building that gives up loot as it takes damage. Each hit converts the fraction of max
 * hitpoints lost into a share of current_capacity, capped by what remains in avaliable_loot. The
 * stolen amount is reported to AttackManager and a money effect is shown. set_loot_capacity
 * supplies the loot amounts, and update_prefab receives the remaining fraction for subclasses to
 * display.
 */
using UnityEngine;

public class LootBuilding : BuildingBase
{
	public float avaliable_loot = 0;
	public float current_capacity = 0;
	public float max_capacity = 0;
	private MoneyStole _effect;

	public virtual int capacity
	{
		get{return base_class.capacity;}
	}

	public override void hit(HitInfo hit_info)
	{
		// Hitpoints are sampled before the base hit, so the difference is the damage actually
		// applied.
		float hp = attributes.hitpoints;
		
		base.hit(hit_info);
		
		float damage = hp - attributes.hitpoints;
		float dmg_percent = damage/attributes.max_hitpoints.value;
		
		// Example: capacity 1000 and max hp 500. A hit removing 50 hp is 10 percent, so 100 units
		// are taken.
		float unit_damage = Mathf.Ceil(current_capacity * dmg_percent);
		
		// The amount taken never exceeds what is left, so the total stolen cannot pass the
		// starting loot.
		if(unit_damage > avaliable_loot)
		{
			unit_damage = avaliable_loot;
			avaliable_loot = 0;
		}
		else
		{
			avaliable_loot = Mathf.Max(0, avaliable_loot - unit_damage);
		}

		MonoSingleton<AttackManager>.Instance.steal_loot(unit_damage);
		if (unit_damage > 0) {
			// The effect is created once, parented 4 units above the building. Each looting hit
			// resets its alpha to 1.
			if (_effect == null) {
				_effect = ResourcesManager.GetInstatinatedPrefab("Prefubs/Skills/money_stole").GetComponent<MoneyStole>();
				_effect.transform.parent = object_transform;
				_effect.transform.localPosition = Vector3.up*4;
			}
			_effect.set_alpha(1);
		}
		// A zero max_capacity reports 0 instead of dividing by zero.
		update_prefab(max_capacity > 0 ? avaliable_loot / max_capacity : 0);
	}
	
	protected virtual void update_prefab(float percents)
	{
		
	}

	public int money_for_info
	{
		get 
		{
			// Example: money 5000, capacity 2000 and max_money 10000 give 1000.
			return (int)((((long)(Config.app_user.money))*(((float)capacity)/((float)(long)(Config.app_user.max_money)))));
		}
	}
	
	public void set_loot_capacity(float current, float max)
	{
		current_capacity = current;
		// Available loot starts full at the current amount.
		avaliable_loot = current;
		max_capacity = max;
		update_prefab(max_capacity > 0 ? avaliable_loot/max_capacity : 0);
	}

	protected override void play_select_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("select_resource_building",object_transform.position);
	}


} //class
