/*
 * Builds a full-screen dialog that lists the visible, active actions from the shared action config
 * as selectable items and shows a detail view for one selected action. init_dialog picks the
 * starting action, either from the param or the action manager's soonest-ending visible action.
 * init_event_item creates one list item per eligible entry and hooks each item's on_selected to
 * OnEventSelected. OnEventSelected keeps a single detail object under events_grid, replacing it on
 * each new selection. refresh drops items whose action is no longer active, reselects if the shown
 * detail went with them, and closes the dialog when no items remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class EventsDialog : GenericBaseDialog<EventsDialog> 
{
    public UIButtonMessage close_btn;
    public UILabel title;
    public UIGrid grid;
    public UIGrid events_grid;
    public ButtonsScroller scroller;
    public UIScrollView scroll_view;
    
    private List<EventDialogItem> items;
    private Hashtable events;
    private GameObject current_event;
    private string event_dialog_ui_item_path;
    private EventDialogItem event_unit_item;
    private int visible_items = 4;

    public static string get_prefab_path()
    {
        return "Dialogs/EventsDialog";
    }

    private string event_item_prefab_path
    {
        get { return "UIItems/EventsDialogItem"; }
    }

    public EventDialogBaseUI get_current_item
    {
        get
        {
            return current_event.GetComponent<EventDialogBaseUI>();
        }
    }

    public override void init_dialog(Hashtable param)
    {
        setup_button(close_btn, "close");

        title.text = LanguageManager.get_key("events_dialog_title");
        // A missing param or a missing "selected_action_id" key falls back to the soonest-ending
        // visible action id.
        init_event_item((param == null || !param.ContainsKey("selected_action_id"))
          ? Singleton<ActionsManager>.Instance.most_soon_ending_visible_action_id
          : (int)param["selected_action_id"]
          );
    }

    /// <summary>
    /// If no entry matches selected_action_id, item_selected_number stays 0, so the first created
    /// item is selected.
    /// </summary>
    private void init_event_item(int selected_action_id = 0)
    {
        items = new List<EventDialogItem>();
        UnityEngine.Object prefab = ResourcesManager.GetPrefab(event_item_prefab_path);
        GameObject prefab_obj = prefab as GameObject;
        events = SharedConfig.actions;

        int i = 0;
        int item_selected_number = 0;
        List<int> ids = new List<int>();
        int _selected_action_id = 0;

        foreach (DictionaryEntry item in events)
        {
            Hashtable condition = item.Value as Hashtable;
            int id = int.Parse(condition["id"].ToString());
            ActionManagerBase manager = Singleton<ActionsManager>.Instance.get_manager(id);

            // Skipped entries do not advance i, so i stays equal to the item's index in both items
            // and ids.
            if (manager == null || !manager.action_active || !manager.visible || (condition.ContainsKey("hidden") && (bool)condition["hidden"]))
            {
                continue;
            }

            if (id == selected_action_id)
            {
                item_selected_number = i;
                _selected_action_id = (int)condition["id"];
            }

            event_dialog_ui_item_path = condition["prefab_path"].ToString();
            GameObject new_item = NGUITools.AddChild(grid.gameObject, prefab_obj);
            EventDialogItem edi = new_item.GetComponent<EventDialogItem>();
            items.Add(edi);
            ids.Add((int)condition["id"]);
            // Items are named by their id so that the Numeric sorting set below orders the grid by
            // action id.
            new_item.name = ids[i].ToString();
            edi.Init(condition);
            edi.on_selected += OnEventSelected;
            i++;
        }

        grid.sorting = UIGrid.Sorting.Numeric;
        grid.enabled = false;
        grid.Reposition();
        scroll_view.RestrictWithinBounds(true);
        refresh_scroller();

        if (items.Count > 0)
        {
            // Selecting the item here creates the first detail view.
            OnEventSelected(items[item_selected_number]);
        }
        else
        {
            // Execution continues after close(), but items.Count is 0, so the scrolling block
            // below is skipped.
            close();
        }

        // selected_index counts the ids smaller than the selected one, which is its place in id
        // order. For example, with 6 items, 4 visible and 1 smaller id, the position is 1/(6-4)*1
        // = 0.5. With no match, _selected_action_id stays 0.
        if (items.Count > visible_items)
        {
            int selected_index = 0;
            for (int j = 0; j < ids.Count; j++)
            {
                if (_selected_action_id > ids[j])
                {
                    selected_index++;
                }
            }
            // The 1f literal makes this a float division rather than an integer division.
            float position = 1f / (ids.Count - visible_items) * selected_index;
            scroller.set_scrolling(position);
        }
    }

    private void OnEventSelected(EventDialogItem event_item)
    {
        // Clicking the item that is already selected does nothing and keeps its detail view.
        if (event_unit_item == event_item)
        {
            return;
        }

        // Only one detail object exists at a time, so the previous one is destroyed before its
        // replacement is built.
        if (current_event)
        {
            Destroy(current_event);
        }

        if (event_unit_item != event_item && event_unit_item != null)
        {
            event_unit_item.is_selected = false;
        }

        event_unit_item = event_item;
        event_unit_item.is_selected = true;
     
        event_dialog_ui_item_path = event_item.event_data["prefab_path"].ToString();
        UnityEngine.Object prefab = ResourcesManager.GetPrefab(event_dialog_ui_item_path);
        GameObject prefab_obj = prefab as GameObject;
        GameObject new_item = NGUITools.AddChild(events_grid.gameObject, prefab_obj);
        EventDialogBaseUI event_dialog_ui_item = new_item.GetComponent<EventDialogBaseUI>();
        event_dialog_ui_item.Init(event_item.event_data);
        current_event = new_item;
        // Invoke with a zero delay schedules the scroller refresh through Unity's invoke mechanism
        // instead of running it inline.
        Invoke("refresh_scroller", 0);
    }

    private void refresh_scroller()
    {
        scroller.refresh();
    }

    public override bool IsFullScreen
    {
        get
        {
            return true;
        }
    }

    public override void refresh()
    {
        EventDialogBaseUI current = current_event != null ? current_event.GetComponent<EventDialogBaseUI>() : null;
        bool need_reposition = false;
        // The loop runs backwards so that RemoveAt does not shift indices that have not been
        // visited yet.
        for (int index = items.Count - 1; index >= 0; index--)
        {
            EventDialogItem item = items[index];
            Hashtable event_data = item.event_data;
            int id = (int)event_data["id"];
            if (!Singleton<ActionsManager>.Instance.is_active(id))
            {
                items.RemoveAt(index);
                // If the removed action is the one whose detail is shown, that detail is destroyed
                // and current is cleared, which triggers reselection below.
                if (current != null && id == current.event_id)
                {
                    Destroy(current.gameObject);
                    current = null;
                }
                // Destroy only takes effect at the end of the frame, so the item is deactivated to
                // hide it at once.
                item.gameObject.SetActive(false);
                Destroy(item.gameObject);
                need_reposition = true;
            }
            else
            {
                item.refresh();
            }
        }

        if (need_reposition)
        {
            grid.Reposition();
            scroll_view.ResetPosition(true);
        }

        // When no detail remains, the soonest-ending action is preferred; if it is not in the
        // list, the first remaining item is used.
        if (current == null)
        {
            if (items.Count > 0)
            {
                int most_soon_ending_action_id = Singleton<ActionsManager>.Instance.most_soon_ending_visible_action_id;
                EventDialogItem selected = items.Find(x => (int)x.event_data["id"] == most_soon_ending_action_id);
                OnEventSelected(selected != null? selected : items[0]);
            }
            else
            {
                close();
            }
        }
        else
        {
            current.refresh();
        }
    }
}
