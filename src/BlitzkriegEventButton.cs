/*
 * One reward tier button in the blitzkrieg event. init reads the tier's drop to show the HQ level
 * it needs and its prize. refresh switches the button's look between disabled, enabled and taken.
 * Clicking queues a claim command carrying the tier key.
 */
using System;
using System.Collections;
using UnityEngine;

public class BlitzkriegEventButton : BaseGuiElement
{
    public enum BUTTON_STATE
    {
        DISABLED,
        ENABLED,
        TAKED
    }

    public UILabel title;
	public UILabel prize_text;
	
	public UIButtonMessage button;
	public UISprite button_sprite;
	public UISprite icon_sprite;
	public GameObject checker;
	
	private string _key;
    public void init(string key, RewardData reward)
    {
		_key = key;
        setup_button(button, "take_bonus", LanguageManager.get_key("blitzkrieg_take"), "text");
		Hashtable data = Config.reward_manager.get_drop(key, reward, 1);
		
        // The drop holds hq_level as a negative boxed int, so it is negated for display; a drop of
        // -5 shows level 5.
        int hq_level = -(int)data["hq_level"];
		
        title.text = LanguageManager.get_key("blitzkrieg_hq_req", hq_level);
		
		if(data.ContainsKey("gold")){
        	prize_text.text = data["gold"].ToString();
		}else{
			// Without gold, the prize is the first key other than hq_level, read as a class name;
			// Hashtable key order is not defined, so with several items any one may be shown.
			string item = string.Empty;
			foreach(string s in data.Keys){
				if(s != "hq_level"){
					item = s;
					break;
				}
			}
			Baseclass tmp = ObjectBase.class_baseclass_from_name(item);
			// Breaks the name after its first space only, so "Heavy Assault Tank" shows "Heavy" on
			// one line and "Assault Tank" on the next.
			if(tmp.name.IndexOf(" ") >= 0){
				prize_text.text = tmp.name.Insert(tmp.name.IndexOf(" ") + 1, "\n");
			}else{
				prize_text.text = tmp.name;
			}
		}
		
    }
	
	public void refresh(BUTTON_STATE state)
    {
        switch (state)
        {
            case BUTTON_STATE.DISABLED:
				checker.SetActive(false);
        	    button.collider.enabled = false;
				button_sprite.spriteName = "button_hud_disabled";
	            break;
			case BUTTON_STATE.ENABLED:
				checker.SetActive(false);
				button.collider.enabled = true;
				button_sprite.spriteName = "button_action_bg";
				break;
			// Taken hides the button instead of disabling it and greys the icon; the other two
			// states do not restore either.
			case BUTTON_STATE.TAKED:
				icon_sprite.color = Color.grey;
				checker.SetActive(true);
				button.gameObject.SetActive(false);
				break;
        }
    }
	
	private void take_bonus()
	{
		Config.request_queue.add_queued_command("reward_blitzkrieg_action", new Hashtable{{"reward", _key}});
	}
}
