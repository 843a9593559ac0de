/*
 * Gives a melee unit its own sounds and AI selection. Attackers get ThiefAI, and any other side
 * gets UnitAI, which also enables teleport when the current user is not a PvE user.
 */
using UnityEngine;

public class HumanThief : MeleeUnitBase 
{
	public override void play_death_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("vor_death",
                                                  object_transform.position);
	}

	protected override void add_ai()
	{
		// Outside the tutorial, a true result from is_player_user returns early and leaves _ai
		// unset here.
		if(!TutorialManager.tutorial_active &&
		   Config.is_player_user())
		{
			return;
		}

		if(side == Config.SIDE_ATTACKER)
		{
			_ai = new ThiefAI(this);
		}
		else
		{
			_ai = new UnitAI(this);
			if(!Config.current_user.is_pve_user)
			{
				_use_teleport = true;
			}
		}
	}

	public override void play_attack_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("vor_attack",
                                                  object_transform.position);
	}
}
