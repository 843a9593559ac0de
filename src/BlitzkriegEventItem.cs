/*
 * Blitzkrieg event entry that gives each tier button one step key from the event data. It
 * recomputes the buttons' states from two inputs: the user's counter of claimed steps and the
 * requirement errors the reward manager returns for each step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BlitzkriegEventItem : EventDialogBaseUI
{
	public UILabel hint;
	
	public BlitzkriegEventButton[] buttons;
	
	// Initialization
	public override void  Init(Hashtable data)
	{
		base.Init(data);
		// refresh runs before the buttons' init, so the states are applied before their labels are
		// filled in.
		refresh();
		RewardData reward_data = _data["reward"] as RewardData;
		string[] steps = _data["steps"] as string[];
		// buttons and steps are paired by index, so steps needs at least as many entries as there
		// are buttons.
		for(int i = 0; i < buttons.Length; i++){
			buttons[i].init(steps[i], reward_data);
		}

		hint.text = LanguageManager.get_key(data["hint"] as string);
		
	}
	
	public override void refresh()
	{
		RewardData reward_data = _data["reward"] as RewardData;
		// The counter is a comma-separated list of claimed step keys; an empty counter splits into
		// a single empty string, which matches no step.
		List<string> counts = new List<string>((Config.app_user.get_counter<string>(manager.user_counter_name, string.Empty).Split(new char[]{','})));
		string[] steps = _data["steps"] as string[];
		for(int i = 0; i < steps.Length; i++){
			Hashtable errors = Config.reward_manager.get_errors(steps[i], reward_data);
			bool req_errors = errors.Count == 0;
			bool is_taked = counts.Contains(steps[i]);
			// A claimed step is shown as taken whatever its requirements are; otherwise a step
			// with no requirement errors is enabled, and any other step is disabled.
			buttons[i].refresh((is_taked)?BlitzkriegEventButton.BUTTON_STATE.TAKED:((req_errors)?BlitzkriegEventButton.BUTTON_STATE.ENABLED:BlitzkriegEventButton.BUTTON_STATE.DISABLED));
		}
	}
	
	void bonus_1()
	{
		Config.request_queue.add_queued_command("reward_blitzkrieg_action", new Hashtable(){{"reward", "gold_reward"}, {"action_counter", 1}});
	}
	
	void bonus_2()
	{
		Config.request_queue.add_queued_command("reward_blitzkrieg_action", new Hashtable(){{"reward", "medium_reward"},{"action_counter", 10}});
	}
	
	void bonus_3()
	{
		Config.request_queue.add_queued_command("reward_blitzkrieg_action", new Hashtable(){{"reward", "large_reward"},{"action_counter", 100}});
    }		
}
