/*
 * Info pop-up for a scroll item. The use button appears only when the BuffManager allows the
 * scroll, Config.is_player_user() is false and the scroll's _type is attacking. Using a scroll
 * whose _target is "none" applies it at once, provided the player still has one left after queued
 * uses. Any other scroll is handed to the field as the active tool for targeting. The window
 * destroys itself after a use or on close.
 */
using UnityEngine;
using System.Collections;

public class ScrollInfoWindow : BaseGuiElement {

    public UILabel title;
    public UILabel scroll_name;
    public UILabel scroll_description;
    public UIButtonMessage use;
    public UIButtonMessage close;
    public UISprite scroll_icon;
    public UISprite background;
    
    Baseclass baseclass;
    
    public void init(Baseclass scroll)
    {
        baseclass = scroll;

        if (MonoSingleton<BuffManager>.Instance.can_use_scroll(baseclass) && !Config.is_player_user() && scroll.get_param<string>("_type") == ItemsManager.ScrollType.attacking.ToString())
            setup_button(use, "on_use", LanguageManager.get_key("scroll_info_window_use"), "text");
        else
            use.gameObject.SetActive(false);

        setup_button(close, "Close");
        title.text = LanguageManager.get_key("scroll_info_window_title");
        scroll_name.text = scroll.name;
        scroll_description.text = scroll.description;
    }
    
    void on_use()
    {
        if (IsInstantScroll)
        {
            if(CanUseScroll && HaveAScroll)
            {
                // The attack check and buff run locally first. Then a use_item command is queued,
                // the attack panel is refreshed and the scroll is recorded for the attack.
                MonoSingleton<AttackManager>.Instance.check_attack();
                MonoSingleton<BuffManager>.Instance.use_skill_scroll(baseclass);
                Config.request_queue.add_queued_command("use_item", new Hashtable() { { "item_id", baseclass.class_id } });
                Config.gui_manager.attack_units_panel.refresh();

                MonoSingleton<AttackManager>.Instance.AddAttackScroll(baseclass.class_id);
            }
        }
        else
        {
            // Targeted scrolls are not used here; the field gets the "scroll" tool together with
            // the scroll's baseclass.
            Config.field.set_tool("scroll", baseclass);
        }

        Close();
    }

    bool IsInstantScroll
    {
        get { return baseclass.get_param<string>("_target") == "none"; }
    }

    bool CanUseScroll
    {
        get { return MonoSingleton<BuffManager>.Instance.can_use_scroll(baseclass); }
    }

    bool HaveAScroll
    {
        get
        {
            //Сумма уже использованных свитков в очереди. Нужно учесть.
            int scrolls_in_queue_number = 0;
            // Each queued use_item with this class_id counts once. Owning 2 with 1 queued returns
            // true, and owning 2 with 2 queued returns false.
            Config.request_queue.with_commands("use_item", delegate(RequestData r) {
                if ((int)r.data["item_id"] == baseclass.class_id)
                    scrolls_in_queue_number++;
            });

            return ItemsManager.count_by_id(baseclass.class_id) > scrolls_in_queue_number;
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
