/*
 * Lists achievement quests. init_dialog creates one QuestItem per quest group from QuestManager,
 * first for the groups returned with true and then for those returned with false. The items are
 * kept in _quests by group, so refresh and get_quest_item_by_group can reach them later. Start
 * sets the localized texts and wires the buttons. When the sync network is fully integrated, Start
 * also shifts the info block left and shows an achievements button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestListDialog : GenericBaseDialog<QuestListDialog>{
    public UIButtonMessage close_btn;
    public UIButtonMessage challenge_friends_btn;
    public UILabel title;
    public UILabel completed_quest_number;
    public UILabel completed;
    public UILabel achivments_in_game_center;
    public UISprite avatar;
    public UIGrid items_container;
    public GameObject scroller_container;
    public UIScrollView view;
    public GameObject info_container;
    public UIButtonMessage go_to_achievments;

    /// <summary>
    /// Keyed by quest group; a new dictionary is made on each init_dialog call.
    /// </summary>
    private Dictionary<string, QuestItem> _quests;

    public static string get_prefab_path(){
        return "Dialogs/QuestListDialog";
    }

    public override void Start(){
        base.Start();
        if(Singleton<IntegrationManager>.Instance.is_full_integrated(HardConfig.sync_network)){
            // The info container moves 119 units left only on the path where the achievements
            // button is shown.
            info_container.transform.localPosition += new Vector3(-119, 0, 0);
            go_to_achievments.gameObject.SetActive(true);
            setup_button(go_to_achievments, "on_go_to_achievments");
        }else {
            go_to_achievments.gameObject.SetActive(false);
        }

        setup_button(close_btn, "close");
        setup_button(challenge_friends_btn, "challenge_friends");

        title.text = LanguageManager.get_key("quests_list_dialog_title");
        completed.text = LanguageManager.get_key("quests_list_dialog_completed");

        // Grid sorting is off, so items are not reordered by the "0" and "1000" names that
        // ShowQuests gives them.
        items_container.sorting = UIGrid.Sorting.None;
    }

    public override void init_dialog(Hashtable param){
        _quests = new Dictionary<string, QuestItem>();
        GameObject item_prefab = ResourcesManager.GetPrefab("UIItems/QuestItem") as GameObject;
        // Items from the true list are named "0" and those from the false list "1000".
        ShowQuests(QuestManager.all_get_reward_achievements(true), item_prefab, 0);
        ShowQuests(QuestManager.all_get_reward_achievements(false), item_prefab,1000);

        completed_quest_number.text = QuestManager.get_completed_quests_count(QuestManager.QuestType.Achievement) + "/" + QuestManager.get_quests_count(QuestManager.QuestType.Achievement);

        // Called after all items are added, so the view starts at its origin and the scrollbars
        // match the new content size.
        view.ResetPosition(true);
        view.UpdateScrollbars(true);
    }

    public void ShowQuests(IEnumerable quests, GameObject prefab, int sort_index){
        foreach(string quest_group in quests){
            GameObject item = NGUITools.AddChild(items_container.gameObject, prefab);
            item.name = sort_index.ToString();

            QuestItem questItem = item.GetComponent<QuestItem>();
            questItem.init(quest_group);
            // The indexer overwrites on a duplicate group: the newer QuestItem replaces the older
            // one here, but both objects stay in the grid.
            _quests[quest_group] = questItem;
        }
    }

    public override void refresh(){
        foreach(QuestItem item in _quests.Values){
            item.refresh();
        }
    }

    public override bool IsFullScreen { get { return true; } }

    public void challenge_friends(){
        Debug.Log("Hello");
    }

    public QuestItem get_quest_item_by_group(string group){
        // An unknown group returns null instead of throwing.
        if(!_quests.ContainsKey(group)) return null;
        return _quests[group];
    }

    void on_go_to_achievments(){
        Singleton<IntegrationManager>.Instance.show_achievements();
    }
}
