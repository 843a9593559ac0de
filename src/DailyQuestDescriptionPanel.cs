/*
 * Shows one daily quest in a collapsible panel. Assigning the quest property fills the title,
 * description, difficulty and counter labels and lays out goal widgets from the quest's
 * description data, while Update rewrites the remaining-time label every frame. The background
 * height animates between a closed and an open height, either through toggle_panel or through a
 * drag tracked by swipe_panel and settled by release_panel. Goal widgets are pooled per prefab
 * name and reused across quests. In dev builds, cheat buttons can skip or complete the quest, or
 * replace it with another quest of the same group through a queued "replace_quest" request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyQuestDescriptionPanel : BaseGuiElement
{
    /// <summary>
    /// Background heights in pixels for the open and collapsed states; the drag logic clamps the
    /// pointer into this 72 to 418 range.
    /// </summary>
    private const int BG_OPEN_HEIGHT = 418;
    private const int BG_CLOSED_HEIGHT = 72;

    public UILabel title;
    public UILabel description;
    public UILabel difficulty_label;
    public UILabel completed_label;
    public UILabel completed_counter_label;
    public UILabel time_label;
    public UILabel time_counter_label;
    public UISprite difficulty_icon;
    public UISprite hide_button_arrow;
    public UISprite background;

    public UIButtonMessage hide_button;
    public RotatingTween arrow_rotation;
    public AlphaTween panel_hiding;
    public TweenHeight height_tween;
    public GameObject quest_goal_description_container;

    public UILabel difficulty_name;
    public UIButtonMessage skip;
    public UIPanel cheats;
    public UIPopupList quest_list;
    public UIButtonMessage change;
    public UIButtonMessage complete;
    /// <summary>
    /// Maps each localized quest name in the popup back to its quest. It is filled only in dev
    /// builds and is read by on_change to resolve the popup selection.
    /// </summary>
    public Dictionary<string, QuestBase> quests_by_name = new Dictionary<string, QuestBase>();
    
    private DailyQuestBase _quest;
    /// <summary>
    /// Minimum drag distance, multiplied by current_scale, before the background starts following
    /// the pointer.
    /// </summary>
    private int swipe_start_treshold = 20;
    private int mouse_y;
    private bool swipe_started;
    private int mouse_start_y;
    private bool _is_disabled;

    /// <summary>
    /// Goal widgets keyed by prefab name. An inactive widget counts as free and can be taken for
    /// the next goal of that prefab.
    /// </summary>
    Dictionary<string, List<QuestGoalDescriptionItemBase>> goals_cache = new Dictionary<string, List<QuestGoalDescriptionItemBase>>();

    public override void Start()
    {
        setup_button(hide_button, "toggle_panel");
        difficulty_label.text = LanguageManager.get_key("daily_quests_description_difficulty");
        time_label.text = LanguageManager.get_key("daily_quests_description_left");

        if(Config.is_dev)
        {
            skip.gameObject.SetActive(true);
            setup_button(skip, "on_skip");
            setup_button(change, "on_change");
            setup_button(complete, "on_complete");
        }
        else
        {
            cheats.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A null value only disables and collapses the panel. The previous _quest is kept, so Update
    /// and refresh keep reading it.
    /// </summary>
    public DailyQuestBase quest
    {
        set
        {
            if(value == null)
            {
                is_disabled = true;
                return;
            }
            is_disabled = false;

            _quest = value;
            title.text = LanguageManager.get_key(_quest.base_class.name);
            description.text = "     " + _quest.quest_description;
            // Difficulty is used as-is for the localization key but plus one for the sprite, e.g.
            // difficulty 0 gives "League_1" and "leagues_dialog_item_0".
            difficulty_icon.spriteName = "League_" + (_quest.difficulty + 1);
            difficulty_name.text = LanguageManager.get_key("leagues_dialog_item_" + _quest.difficulty);
            completed_label.text = LanguageManager.get_key(_quest.base_class.get_param<string>("_quest_counter_name"));
            refresh();

            build_quest_goals_description();

            if(Config.is_dev)
            {
                quest_list.items.Clear();
                quests_by_name.Clear();

                quest_list.value = LanguageManager.get_key(_quest.base_class.name);
                // Both collections are cleared first, so a completed quest leaves the popup with
                // no entries and only its own name as the value.
                if(_quest.complited == false)
                {
                    foreach (QuestBase quest in QuestManager.get_quests_by_group(_quest.group))
                    {
                        quest_list.items.Add(LanguageManager.get_key(quest.base_class.name));
                        quests_by_name[LanguageManager.get_key(quest.base_class.name)] = quest;
                    }
                }
            }
        }
        get
        {
            return _quest;
        }
    }

    /// <summary>
    /// Hides every pooled widget, then gives each goal an inactive pooled widget of its prefab or a
    /// newly instantiated one under the container. The widgets are stacked downward.
    /// </summary>
    void build_quest_goals_description()
    {
        foreach(var list in goals_cache.Values)
        {
            list.ForEach( i => i.gameObject.SetActive(false));
        }

        var goals_data = quest.description_data;
        Vector3 new_pos = Vector3.zero;
        for(int i =0; i < goals_data.Length; i++)
        {
            // Entries that are not Hashtables are skipped without taking a widget or moving the
            // layout position.
            Hashtable goal_data = goals_data[i] as Hashtable;
            if(goal_data == null)
                continue;

            string item_prefab = goal_data["prefab"] as string;
            QuestGoalDescriptionItemBase item = null;

            if(goals_cache.ContainsKey(item_prefab))
            {
                item = goals_cache[item_prefab].Find( x => x.gameObject.activeSelf == false);
                if(item != null)
                    item.gameObject.SetActive(true);
            }

            if(item == null)
            {
                GameObject npc = ResourcesManager.GetPrefab(item_prefab) as GameObject;
                
                GameObject new_item = NGUITools.AddChild(quest_goal_description_container, npc);
                item = new_item.GetComponent<QuestGoalDescriptionItemBase>();

                if(goals_cache.ContainsKey(item_prefab) == false)
                {
                    goals_cache[item_prefab] = new List<QuestGoalDescriptionItemBase> { item };
                }
                else
                {
                    goals_cache[item_prefab].Add(item);
                } 
            }
            item.init(goal_data);

            // Widgets are stacked by height, e.g. heights 40 then 60 place them at y 0 and -40,
            // and the next one at -100.
            item.transform.localPosition = new_pos;
            new_pos.y -= item.height;
            // The description's top anchor is re-pointed to each goal in turn, so after the loop
            // it hangs below the last goal, offset by that goal's height.
            description.topAnchor.target = item.cachedTransform;
            description.topAnchor.absolute = - item.height;
            description.ResetAnchors();
        }
    }

    public void refresh()
    {
        if(_quest == null)
            return;
        
        completed_counter_label.text = _quest.completion_counter;
    }

    public void Update()
    {
        if(_quest != null )
        {
            QuestBase active_quest = QuestManager.active_daily_quest;

            // The active daily quest's end time is used only when that quest exists and is
            // completed; otherwise this panel's quest supplies it.
            int end_time = (active_quest == null || active_quest.complited == false)?quest.end_time:active_quest.end_time;
            time_counter_label.text = (end_time - Config.scene.server_time) > 0? StringHelper.seconds_to_hh_mm(Mathf.Max(0, end_time - Config.scene.server_time)) : "--:--";
            if(swipe_started)
                swipe_panel();
        }
    }

    bool is_opened
    {
        get
        {
            // Counts as open while still tweening toward the open height, so toggling
            // mid-animation reverses direction.
            return background.height == BG_OPEN_HEIGHT || height_tween.to == BG_OPEN_HEIGHT;
        }
    }

    void toggle_panel()
    {
        height_tween.from = background.height;
        if(is_opened)
        {
            height_tween.to = BG_CLOSED_HEIGHT;

            arrow_rotation.end_rot = new Vector3(0, 0, 270);
            panel_hiding.end_alpha = 0;
        }
        else
        {
            height_tween.to = BG_OPEN_HEIGHT;

            arrow_rotation.end_rot = new Vector3(0, 0, 90);
            panel_hiding.end_alpha = 1;
        }

        height_tween.ResetToBeginning();
        height_tween.Play();

        panel_hiding.start_tween();
        arrow_rotation.start_tween();
    }

    void swipe_panel()
    {
        float bg_screen_y = (int)Config.gui_manager.ui_camera.cachedCamera.WorldToScreenPoint(background.cachedTransform.position).y;

        // Pointer height above the background's screen position, converted by current_scale and
        // clamped to 72..418.
        mouse_y = Mathf.Clamp(
            (int)((Input.mousePosition.y - bg_screen_y) * Config.gui_manager.current_scale),
            BG_CLOSED_HEIGHT,
            BG_OPEN_HEIGHT
            );

        // The first call only records the starting pointer height and fades the contents in;
        // resizing waits for later frames.
        if(swipe_started == false)
        {
            swipe_started = true;
                panel_hiding.end_alpha = 1;
                panel_hiding.start_tween();

            mouse_start_y = mouse_y;
        }
        else
        {
            if(Mathf.Abs(mouse_y - mouse_start_y) > swipe_start_treshold * Config.gui_manager.current_scale)
            {
                // Eases the height toward the pointer instead of snapping, at a rate of four times
                // the frame time.
                background.height = (int)Mathf.Lerp(background.height, mouse_y, Time.deltaTime * 4);
                // Moving the start far away keeps the threshold test true for the rest of the
                // drag, so the height keeps following once it has begun.
                mouse_start_y = -10000;
            }
        }
    }

    void release_panel()
    {
        
        if(swipe_started == false)
            return;

        swipe_started = false;
        height_tween.from = background.height;
        // The cut-off of 173 is half of the 346-pixel range. For example, mouse_y 200 gives 128
        // and collapses the panel, while 300 gives 228 and opens it. The open branch does not fade
        // again because the drag start already faded the contents in.
        if(mouse_y - BG_CLOSED_HEIGHT < 173)
        {
            height_tween.to = BG_CLOSED_HEIGHT;

            arrow_rotation.end_rot = new Vector3(0, 0, 270);

            panel_hiding.end_alpha = 0;
            panel_hiding.start_tween();
        }
        else
        {
            height_tween.to = BG_OPEN_HEIGHT;
            arrow_rotation.end_rot = new Vector3(0, 0, 90);
        }

        height_tween.ResetToBeginning();
        height_tween.Play();

        arrow_rotation.start_tween();
    }

    /// <summary>
    /// Acts only on a change. When the open state equals the new value it toggles, which collapses
    /// the panel on disable and opens it on enable. The title and hide button are hidden while
    /// disabled.
    /// </summary>
    bool is_disabled
    {
        set
        {
            if(value != _is_disabled)
            {
                _is_disabled = value;
                if(is_opened == _is_disabled) toggle_panel();
                title.gameObject.SetActive(_is_disabled == false);
                hide_button.gameObject.SetActive(_is_disabled == false);
            }
        }
        get
        {
            return _is_disabled;
        }
    }

    void on_skip()
    {
        if(quest != null && quest.complited == false)
        {
            quest.skip();
        }
    }

    /// <summary>
    /// Requests swapping the current quest's class id for the one picked in the popup, and shows an
    /// error if the picked name is not in quests_by_name.
    /// </summary>
    void on_change()
    {
        if(_quest == null || _quest.complited == true)
            return;

        if(quests_by_name.ContainsKey(quest_list.value) == false)
        {
            Config.gui_manager.spawn_error_text("no such quest");
            return;
        }
        Config.request_queue.add_queued_command("replace_quest", 
                                                new Hashtable {
                                                        {"old_quest_id", _quest.base_class.class_id},
                                                        {"quest_id", quests_by_name[quest_list.value].base_class.class_id}
                                                }, null, null);
    }

    void on_complete()
    {
        if(_quest == null || _quest.complited == true)
            return;

        quest.force_complete();
    }
}
