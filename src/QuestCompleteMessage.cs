/*
 * Pop-up shown when a quest is completed. init fills the icon, the localized label and the reward
 * grid, plays a sound and schedules hide after 2.5 seconds. hide fades alpha to zero, then
 * destroys the object after the same duration, calling on_destroy first if it is set.
 */
using UnityEngine;
using System.Collections;

public class QuestCompleteMessage : BaseGuiElement
{
    public UILabel text;
    public UIGrid reward_grid;
    public IconInstaller icon;
    public UISprite highlight;
    public UIPanel icon_panel;
    public SimpleDelegate on_destroy;
    
    public void init(QuestBase quest)
    {
        icon.ShowPreloadIcon = false;
        // The quest's _icon pattern is formatted with the player's race, and a literal {0} is then
        // put in front of the result.
        icon.SetupIcon("{0}" + string.Format(quest.base_class.get_param<string>("_icon"), Config.app_user.race));
        text.text = LanguageManager.get_key("quest_completed_label", LanguageManager.get_key(quest.base_class.description));
        setup_reward(quest);
        
        SoundManager.Instance.play("gui/congrat");
        
        Invoke("hide", 2.5f);
    }
    
    void setup_reward(QuestBase quest)
    {
        Hashtable drop = Config.reward_manager.get_drop("complete", quest.base_class.rewards);
        
        GameObject prefab = ResourcesManager.GetPrefab("UIItems/RewardIcon") as GameObject;
        
        foreach(DictionaryEntry item in drop) {
            GameObject gui_item = NGUITools.AddChild(reward_grid.gameObject, prefab);
            GuiRewardItem reward_item = gui_item.GetComponent<GuiRewardItem>();
            
            // The drop value is unboxed straight to int, so each entry must hold a boxed int
            // amount. Icons here use 0.5 scale.
            reward_item.init(item.Key.ToString(), (int)item.Value, 0.5f);
        }
        
        reward_grid.Reposition();
    }
    
    public void hide(float duration)
    {
        TweenAlpha.Begin(gameObject, duration, 0);
        // Destruction waits for the same duration, so the fade can finish before the object
        // disappears.
        Invoke("destroy", duration);
    }
    
    public void hide()
    {
        hide(1);
    }
    
    void destroy()
    {
        if (on_destroy != null)
        {
            on_destroy();
        }
        Destroy(gameObject);
    }
}
