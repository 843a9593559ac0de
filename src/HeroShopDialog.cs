/*
 * Fills a carousel with one HeroDialogItem per hero class passed in "content", framed by an empty
 * item at each end. It scrolls one step so the first real hero is in view. Only real items are
 * kept in _items, so refresh updates the money and gold labels and then those items. Items call
 * back through wnd, and is_hero_available checks a class against the altar's "_heroes" list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class HeroShopDialog : GenericBaseDialog<HeroShopDialog>
{
    public UICarouselView view;
    public UILabel title;
    public UIButtonMessage btn_close;

    public UILabel gold;
    public UILabel money;

    private Baseclass altar;
    private string[] available_heroes;
    private List<HeroDialogItem> _items;

    public static string get_prefab_path()
    {
        return "Dialogs/HeroDialog";
    }

    /// <summary>
    /// True only if the class's item_name appears in the "_heroes" array read from the altar in
    /// init_dialog.
    /// </summary>
    public bool is_hero_available(Baseclass hero)
    {
        if (available_heroes.Contains(hero.item_name))
        {
            return true;
        }
        return false;
    }

    protected GameObject get_item_prefab()
    {
        return ResourcesManager.GetPrefab("UIItems/HeroDialogItem") as GameObject;
    }

    public override void init_dialog(Hashtable param)
    {
        setup_button(btn_close, "close");
        _items = new List<HeroDialogItem>();

        GameObject item = get_item_prefab();

        title.text = LanguageManager.get_key("hero_dialog_title");


        // "content" must be an ICollection; it is copied into an array before the items are built.
        ICollection param_list = param["content"] as ICollection;

        var contents = new object[param_list.Count];
        param_list.CopyTo(contents, 0);

        string focus = (string)param["focus"];

        altar = param["baseclass"] as Baseclass;
        available_heroes = altar.get_param<string[]>("_heroes");

        // Leading empty item, initialised with null and left out of _items, so refresh skips it.
        GameObject _item = NGUITools.AddChild(view.gameObject, item);
        HeroDialogItem item_script = _item.GetComponent<HeroDialogItem>();
        item_script.wnd = this;
        item_script.init(null);
        view.add_item(_item);

        foreach (var content in contents)
        {

            _item = NGUITools.AddChild(view.gameObject, item);
            item_script = _item.GetComponent<HeroDialogItem>();
            item_script.wnd = this;
            item_script.init(content);
            // Each content entry is treated as a Baseclass. The one whose tag equals "focus" gets
            // a tutorial arrow on its speed-up button.
            if ((content as Baseclass).tag == focus)
            {
                TutorialArraowManager.show_arrow_for(item_script.speed_up_button.gameObject);
            }
            _items.Add(item_script);
            view.add_item(_item);
        }

        _item = NGUITools.AddChild(view.gameObject, item);
        item_script = _item.GetComponent<HeroDialogItem>();
        item_script.wnd = this;
        item_script.init(null);
        view.add_item(_item);

        // Moves past the leading empty item without animating.
        view.scroll_right(1, false);
        refresh();
    }

    /// <summary>
    /// Removes any tutorial arrow left by init_dialog when the dialog closes.
    /// </summary>
    private void on_closed(BaseDialog dlg)
    {
        hide_hint_arrow();
    }
    
    private void hide_hint_arrow()
    {
        TutorialArraowManager.hide_arrow();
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
        money.text = StringHelper.format_cost(Config.app_user.money, " ");
        gold.text = StringHelper.format_cost(Config.app_user.gold, " ");

        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].refresh();
        }
    }
}
