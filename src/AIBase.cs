using UnityEngine;

// Battle controller of an object: keeps a target, attacks it in range every frame through the owner
// and re-thinks every AI_UPDATE_INTERVAL. Ticked by ObjectBase.FixedUpdate.
public class AIBase
{
	public bool enabled = true;
	public ObjectBase current_target;
	// the target chosen by rules or by the player; a forced target (wall on the way) comes first
	public ObjectBase primary_target;

	protected ObjectBase _owner;
	protected UnitBase _unit;
	private bool _attacking;
	private float _think_timer;
	private Vector3 _goal;

	public AIBase(ObjectBase owner)
	{
		_owner = owner;
		_unit = owner as UnitBase;
	}

	public bool can_attack
	{
		get { return have_target() && in_range(current_target); }
	}

	public bool have_target()
	{
		return is_alive(current_target);
	}

	public virtual bool is_valid_target_for_attack(ObjectBase target)
	{
		return is_alive(target) && target.side != _owner.side && !target.is_invisible;
	}

	// a wall found on the way: attacked before the chosen target
	public void set_force_target(ObjectBase target)
	{
		current_target = target;
	}

	public virtual void on_attacked(HitInfo hit_info)
	{
		ObjectBase attacker = hit_info.attacker;
		if (!have_target() && is_valid_target_for_attack(attacker) && in_reach(attacker))
		{
			current_target = attacker;
		}
	}

	public void FixedUpdate()
	{
		if (!enabled || _owner.is_dead || _owner.disable_ai)
		{
			return;
		}

		if (_attacking && !can_attack)
		{
			stop_attacking();
		}

		if (_think_timer <= Time.time)
		{
			_think_timer = Time.time + Config.AI_UPDATE_INTERVAL;

			if (!is_valid_target_for_attack(current_target))
			{
				current_target = null;
			}
			if (!is_valid_target_for_attack(primary_target))
			{
				primary_target = null;
			}

			think();

			if (!enabled)
			{
				return;
			}
		}

		if (can_attack)
		{
			if (_unit != null && _unit.is_moving)
			{
				_unit.stop(false);
			}
			_attacking = true;
			attack();
		}
	}

	private void stop_attacking()
	{
		_attacking = false;
		_owner.stop_attack();
	}

	protected virtual void think()
	{
		if (!have_target())
		{
			current_target = find_target();
		}
		if (have_target() && !can_attack)
		{
			chase(current_target);
		}
	}

	protected virtual void attack()
	{
		_owner.attack(current_target);
	}

	protected virtual ObjectBase find_target()
	{
		return best_target(enemies);
	}

	protected LightList<ObjectBase> enemies
	{
		get { return _owner.side == Config.SIDE_ATTACKER ? Config.object_manager.defenders : Config.object_manager.attackers; }
	}

	// lowest target_score among the list's objects that can_pick allows
	protected ObjectBase best_target(LightList<ObjectBase> list)
	{
		ObjectBase best = null;
		float best_score = float.MaxValue;

		for (LightListNode<ObjectBase> node = list.First; node != null; node = node.Next)
		{
			ObjectBase obj = node.Item;
			if (obj == _owner || !is_valid_target_for_attack(obj) || !can_pick(obj))
			{
				continue;
			}

			float score = target_score(obj);
			if (score < best_score)
			{
				best = obj;
				best_score = score;
			}
		}

		return best;
	}

	// walls are attacked only when they are in the way
	protected virtual bool can_pick(ObjectBase obj)
	{
		return !obj.is_wall && in_reach(obj);
	}

	protected virtual float target_score(ObjectBase obj)
	{
		return sqr_distance(obj);
	}

	// how far the owner looks for targets: its aggression radius or its range, whichever is larger
	protected virtual bool in_reach(ObjectBase obj)
	{
		if (_unit != null && _owner.side == Config.SIDE_ATTACKER)
		{
			return true;
		}
		float reach = Mathf.Max(_owner.attributes.agr_radius.value, _owner.attributes.range.value);
		return sqr_distance(obj) <= reach * reach || in_range(obj);
	}

	protected virtual bool in_range(ObjectBase obj)
	{
		float range = _owner.attributes.range.value + _owner.attributes.physics_radius + obj.attributes.physics_radius;
		float d = sqr_distance(obj);
		// artillery cannot hit what is inside its safety range
		return d <= range * range && (_owner.attributes.safety_range.value <= 0 || d >= _owner.attributes.safety_range.sqrValue);
	}

	protected float sqr_distance(ObjectBase obj)
	{
		return ObjectBase.sqr_distance_to_target(_owner.object_transform.position, obj);
	}

	// walks a unit owner to the target along the field's path; a moving target is followed again once it has gone a cell away
	protected void chase(ObjectBase target)
	{
		if (_unit == null)
		{
			return;
		}

		Vector3 pos = target.object_transform.position;
		if (_unit.is_moving)
		{
			if (target.is_building || (pos - _goal).sqrMagnitude < Config.CELL_SIZE * Config.CELL_SIZE)
			{
				return;
			}
			_unit.reset_path();
		}

		if (_attacking)
		{
			stop_attacking();
		}
		_goal = pos;
		_unit.go_to(target, false);
	}

	protected static bool is_alive(ObjectBase obj)
	{
		return obj && !obj.is_dead && obj.object_transform;
	}
}
