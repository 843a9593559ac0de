/*
 * Each think pass gathers every enemy that is a valid target and in range, and makes the first of
 * them current_target; attack hands the whole gathered list to the generator in one call.
 */
using System.Collections.Generic;

// Proton generator: fires at all attackers in its range at once (one bullet per clump).
public class ProtonGeneratorAI : TurretAI
{
	private ProtonGeneratorBase _generator;
	private List<ObjectBase> _targets = new List<ObjectBase>();

	public ProtonGeneratorAI(ProtonGeneratorBase generator) : base(generator)
	{
		_generator = generator;
	}

	protected override void think()
	{
		_targets = new List<ObjectBase>();

		for (LightListNode<ObjectBase> node = enemies.First; node != null; node = node.Next)
		{
			if (is_valid_target_for_attack(node.Item) && in_range(node.Item))
			{
				_targets.Add(node.Item);
			}
		}

		current_target = _targets.Count > 0 ? _targets[0] : null;
	}

	protected override void attack()
	{
		// Targets may have become invalid since the last think, so they are checked again before
		// firing.
		_targets.RemoveAll(t => !is_valid_target_for_attack(t));
		_generator.attack(_targets);
	}
}
