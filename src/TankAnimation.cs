using UnityEngine;

/// <summary>
/// Tank model: adds the deploy clip and its reverse ("undeploy").
/// </summary>
public class TankAnimation : UnitAnimation
{
	public void play_deploy(float rate)
	{
		play("deploy", rate);
	}

	public void play_reverce_deploy()
	{
		_current = "undeploy";
		if (target != null)
			target.Play(clip_name("undeploy"));
	}
}
