using UnityEngine;

// Rocket launcher: its rockets hit an area, so it takes the attacker in range (outside the safety
// range) with the most attackers around it.
public class ArtilleryAI : TurretAI
{
	public ArtilleryAI(HumanRocketLauncherControllerBase turret) : base(turret)
	{
	}

	protected override float target_score(ObjectBase obj)
	{
		float aoe = _owner.attributes.attack_aoe.sqrValue;
		Vector3 pos = obj.object_transform.position;
		int count = 0;

		for (LightListNode<ObjectBase> node = enemies.First; node != null; node = node.Next)
		{
			if (is_alive(node.Item) && (node.Item.object_transform.position - pos).sqrMagnitude <= aoe)
			{
				count++;
			}
		}

		return -count;
	}
}
