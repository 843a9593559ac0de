/*
 * Shows one quest and its rewards. init_dialog takes the quest from the "quest" entry, fills the
 * description and task texts, and adds one reward icon per drop entry. Start wires the buttons and
 * calls refresh. refresh closes the dialog once the quest is complete and otherwise updates the
 * goal counter. refresh reads quest, so init_dialog must have received a "quest" entry before
 * Start runs.
 */
using System.Collections;
using UnityEngine;

public class QuestDialog: GenericBaseDialog<QuestDialog>{
    public UILabel task_label;
    public UILabel description_label;
    public UILabel new_quest_label;
    public UILabel reward_label;
    public UILabel counter_label;
    public UIButtonMessage close_btn;
    public UIButtonMessage start_btn;
    public UIButtonMessage skip_btn;
    public UIGrid reward_grid;

    QuestBase quest;

    public static string get_prefab_path(){
        return "Dialogs/QuestDialog";
    }

    public override void Start(){
        setup_button(close_btn, "on_close_btn");
        setup_button(start_btn, "on_start", LanguageManager.get_key("quest_dialog_start"), "text");

        reward_label.text = LanguageManager.get_key("quest_dialog_reward");
        new_quest_label.text = LanguageManager.get_key("quest_dialog_new_quest");

        // The skip button is wired and shown only in development builds; otherwise it keeps
        // whatever state the prefab gives it.
        if (SharedConfig.development){
            setup_button(skip_btn, "on_skip");
            skip_btn.gameObject.SetActive(true);
        }

        refresh();
    }

    public override void play_open_sound(){
        MonoSingleton<SoundManager>.Instance.play("gui/tutorial_window");
    }

    public override void refresh(){
        if(quest.complited){
            close();
            return;
        }

        // Shows goal 1 as current over target, for example "3/10".
        counter_label.text = quest.get_goal_counter_value(1) +"/" +quest.get_goal_counter_completion_value(1);
    }

    public override void init_dialog(Hashtable param){
        if(param == null){
            return;
        }

        if (param.Contains("quest")){
            quest = param["quest"] as QuestBase;
            description_label.text = LanguageManager.get_key(quest.base_class.get_param<string>("_text"));
            task_label.text = LanguageManager.get_key(quest.base_class.description);

            // show rewards
            Hashtable drop = Config.reward_manager.get_drop("complete", quest.base_class.rewards, 1f);
            GameObject reward_item_prefab = ResourcesManager.GetPrefab("UIItems/QuestDialogRewardIcon") as GameObject;
            foreach (DictionaryEntry item in drop){
                GameObject reward = NGUITools.AddChild(reward_grid.gameObject, reward_item_prefab);

                GuiRewardItem reward_item = reward.GetComponent<GuiRewardItem>();
                reward_item.init(item.Key.ToString(), (int)item.Value, 1f);
            }
        }
    }

    void on_close_btn(){
        close();
    }

    void on_start(){
        // All dialogs are closed before the quest is handed to QuestManager.start_help.
        Config.gui_manager.close_all_dialogs();
        QuestManager.start_help(quest);
    }

    void on_skip(){
        // Each goal gets an "add" event carrying its own type, target, full count and level, and
        // then the dialog closes.
        foreach(QuestGoal goal in quest.goals){
            goal.on_event( new QuestGoalEvent(goal.type, goal.target, (int)goal.count, (int)goal.level, "add") );
        }
        close();
    }
}
