/*
 * Event dialog entry that sells scrolls for gold. On init it asks the reward manager for the drop
 * of the event's reward, then shows the gold cost, the old price and the scroll count. Pressing
 * the buy button queues a server command.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Ancient Hero Event Dialog Item.
/// </summary>
public class AncientHeroEventItem : EventDialogBaseUI
{
	public UIButtonMessage buy_scroll_bt;
	
	public UILabel old_price;
	public UILabel current_price;
	
	public UILabel scroll_amount;
	
	public IconInstaller scroll_icon;
	
	private int _cost;
	
	// Initialization
	public override void on_init()
	{
		Hashtable buy_scroll_drop = Config.reward_manager.get_drop("give_reward", _data["reward"] as RewardData, 1f);
		// Takes the absolute value of the drop's gold entry, so an entry of -150 displays as a
		// cost of 150; a missing entry gives 0.
		_cost = Mathf.Abs(RtsHash.get_int(buy_scroll_drop, "gold", 0));
					
		setup_button(buy_scroll_bt, "on_click",_cost.ToString(),"text");			
		
		old_price.text = RtsHash.get_string(_data, "old_price", string.Empty);
		current_price.text = _cost.ToString();
		scroll_amount.text = RtsHash.get_string(buy_scroll_drop, "AncientHeroScroll", string.Empty);
		
		// Texts
		ribbon_label.text = LanguageManager.get_key("ancient_hero_action_ribbon");
		time_left_label.text = LanguageManager.get_key("ancient_hero_action_above_timer");
		
		// These are set before SetupIcon so that IconInstaller applies them to the widget it
		// creates. reliativeWidth switches to relative mode, but the IconScale line after it
		// switches to SCALE mode, so the icon ends at 66 by 66.
		scroll_icon.depth = 4;
        scroll_icon.reliativeWidth = 100f;
		scroll_icon.IconScale = new Vector2(66f, 66f);
		scroll_icon.SetupIcon(RtsHash.get_string(_data, "scroll_icon", string.Empty));			
	}
	
	void on_click()
	{		
		Config.request_queue.add_queued_command("reward_ancient_hero_action");
	}	
}
