using UnityEngine;

/// <summary>
/// Plays a building model's attack clip, e.g. a turret's recoil.
/// </summary>
public class BuildingAnimation : MonoBehaviour
{
	public Animation target;

	void Awake()
	{
		if (target == null)
			target = GetComponentInChildren<Animation>();
	}

	/// <summary>
	/// rate is attacks per second; the clip speed follows it.
	/// </summary>
	public void play_attack(float rate = 1f)
	{
		if (target == null)
			return;
		if (target.GetClip("attack") != null)
			target["attack"].speed = rate;
		target.Play("attack");
	}

	public void stop_all()
	{
		if (target != null)
			target.Stop();
	}
}
