/*
 * Row for one quest group, shown as up to three stars. init loads the group's quests, sets the
 * fixed labels and takes the title from the first quest, so the group must not be empty. refresh
 * chooses the quest to show: the first one whose reward can be claimed, otherwise the first one
 * not completed. It then sets the star sprites, the progress bar, the description, the widget
 * visibility and the reward icons. on_reward claims the reward for that quest.
 */
using UnityEngine;
using System.Collections;

public class QuestItem : BaseGuiElement {
    public UIButtonMessage get_reward_btn;
    public UILabel title;
    public UILabel progress_value;
    public UILabel description;
    public UILabel reward_label;
    public UILabel completed_label;
    public UISprite progress;
    public UIGrid reward_grid;
    public UISprite star1;
    public UISprite star2;
    public UISprite star3;
    public GameObject completed_container;
    public GameObject progress_contanier;

    static int PROGRESS_MIN = 5;
    static int PROGRESS_MAX = 320;

    QuestBase[] _quests;
    QuestBase _cur_quest;
    QuestBase _prev_quest;

    public void init(string _group)
    {
        _quests = QuestManager.get_quests_by_group(_group);

        setup_button(get_reward_btn, "on_reward", LanguageManager.get_key("quest_item_get_reward"), "text");

        reward_label.text = LanguageManager.get_key("quest_item_reward");
        completed_label.text = LanguageManager.get_key("quest_item_completed");
        title.text = LanguageManager.get_key(_quests[0].base_class.name);

        // refresh runs before and after the stars are hidden for single-quest groups.
        refresh();
        if (_quests.Length == 1)
        {
            star2.cachedGameObject.SetActive(false);
            star3.cachedGameObject.SetActive(false);
        }
        refresh();
    }

    public void refresh()
    {
        _cur_quest = null;
        for (int i = 0; i < _quests.Length; ++i)
        {
            if (_cur_quest == null && _quests[i].can_get_reward)
                _cur_quest = _quests[i];

            // Stars are counted from the end of the array. With three quests, index 0 sets star2,
            // index 1 sets star3 and index 2 sets star1. Quests before the last three set no star.
            switch (_quests.Length - i)
            {
                case 1:
                    star1.spriteName = _quests[i].complited ? "dialog_achievment_star1_active" : "dialog_achievment_star1_passive";
                    break;
                case 2:
                    star3.spriteName = _quests[i].complited ? "dialog_achievment_star3_active" : "dialog_achievment_star3_passive";
                    break;
                case 3:
                    star2.spriteName = _quests[i].complited ? "dialog_achievment_star2_active" : "dialog_achievment_star2_passive";
                    break;
            }
        }

        // No claimable reward was found, so the first uncompleted quest is shown. If every quest
        // is completed and claimed, _cur_quest stays null and the else branch shows the completed
        // state.
        if (_cur_quest == null)
        {
            foreach (QuestBase q in _quests)
            {
                if (q.complited == false)
                {
                    _cur_quest = q;
                    break;
                }
            }
        }

        if (_cur_quest != null)
        {
            // Progress reads goal counter 1. For example, 2 of 5 gives 0.4, and the width becomes
            // 5 + 315 × 0.4 = 131.
            float percent = (float)_cur_quest.get_goal_counter_value(1) / _cur_quest.get_goal_counter_completion_value(1);
            progress.width = Mathf.RoundToInt(PROGRESS_MIN + (PROGRESS_MAX - PROGRESS_MIN) * percent);

            progress_value.text = _cur_quest.get_goal_counter_value(1) + " / " + _cur_quest.get_goal_counter_completion_value(1);
            // When _description_add is present, it maps the player's race to a localization key,
            // whose text is passed into the description.
            Hashtable table = _cur_quest.base_class.get_param<Hashtable>("_description_add");
            if (table == null)
            {
                description.text = LanguageManager.get_key(_cur_quest.base_class.description);
            }
            else
            {
                description.text = LanguageManager.get_key(_cur_quest.base_class.description, LanguageManager.get_key(table[Config.app_user.race].ToString()));
            }
            get_reward_btn.gameObject.SetActive(_cur_quest.can_get_reward);
            // The completed block appears only once the quest is done and its reward is claimed.
            // The reward grid and label are shown exactly when that block is hidden.
            completed_container.SetActive(_cur_quest.complited && !_cur_quest.can_get_reward);
            reward_grid.gameObject.SetActive(!completed_container.activeSelf);
            reward_label.gameObject.SetActive(!completed_container.activeSelf);
            progress_contanier.SetActive(!_cur_quest.complited);
            init_reward_grid();
        }
        else {
            completed_container.SetActive(true);
            get_reward_btn.gameObject.SetActive(false);
            reward_label.gameObject.SetActive(false);
            reward_grid.gameObject.SetActive(false);
            progress_contanier.SetActive(false);
            description.gameObject.SetActive(false);
        }
    }

    void on_reward()
    {
        _cur_quest.get_reward();
    }

    void init_reward_grid()
    {
        // 1. Destroy previous
        Transform[] childs = reward_grid.transform.GetComponentsInChildren<Transform>();

        if (childs != null)
        {
            for (int i = 0; i < childs.Length; i++)
            {
                if (childs[i] == reward_grid.transform)
                    continue;
                NGUITools.Destroy(childs[i].gameObject);
            }
        }

        Hashtable drop = Config.reward_manager.get_drop("complete", _cur_quest.base_class.rewards);

        GameObject prefab = ResourcesManager.GetPrefab("UIItems/RewardIcon") as GameObject;

        foreach (DictionaryEntry item in drop)
        {
            GameObject gui_item = NGUITools.AddChild(reward_grid.gameObject, prefab);
            GuiRewardItem reward_item = gui_item.GetComponent<GuiRewardItem>();

            // Icons are rebuilt from the current quest's "complete" drop at 0.4 scale, and the
            // value must be a boxed int.
            reward_item.init(item.Key.ToString(), (int)item.Value, 0.4f);
        }

        reward_grid.Reposition();
    }
}
