/*
 * Lets players build a clan icon from one sprite and two colours picked from the ClanIcon tables.
 * init_dialog fills three grids with one item per table entry, wires each item to a selection
 * handler and then selects the defaults. Each handler marks the item at its index as selected,
 * stores that index and redraws the preview sprite. Saving packs the three indices with
 * ClanIcon.pack_icon_data and passes the result to the on_select callback before closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClanIconDialog : GenericBaseDialog<ClanIconDialog>
{
    public UILabel title;
    public UILabel current_sprite_label;
    public UILabel select_sprite_label;
    public UILabel select_color1_label;
    public UILabel select_color2_label;

    public UIGrid sprite_grid;
    public UIGrid color1_grid;
    public UIGrid color2_grid;

    public UIButtonMessage save;
    public UIButtonMessage close_btn;
    public UISprite current_sprite;

    private List<ClanIconColorItem> _color1_items;
    private List<ClanIconColorItem> _color2_items;
    private List<ClanIconSpriteItem> _sprite_items;
    private int _current_color1;
    private int _current_color2;
    private int _current_sprite;

    private SelectColorDelegate _callback;

    public static string get_prefab_path()
    {
        return "Dialogs/ClanIconDialog";
    }

    public override void init_dialog(Hashtable param)
    {
        _callback = param["on_select"] as SelectColorDelegate;

        this.title.text = LanguageManager.get_key("clan_icon_dialog_title");

        this.current_sprite_label.text = LanguageManager.get_key("clan_icon_dialog_current_icon");
        this.select_sprite_label.text = LanguageManager.get_key("clan_icon_dialog_select_icon");
        this.select_color1_label.text = LanguageManager.get_key("clan_icon_dialog_select_color1");
        this.select_color2_label.text = LanguageManager.get_key("clan_icon_dialog_select_color2");

        _color1_items = new List<ClanIconColorItem>();
        _color2_items = new List<ClanIconColorItem>();
        _sprite_items = new List<ClanIconSpriteItem>();

        // The grids must be filled before the default selections below, because the select
        // handlers loop over the item lists to set the highlights.
        this.init_color_grid(color1_grid, _color1_items, on_select_color1);
        this.init_color_grid(color2_grid, _color2_items, on_select_color2);
        this.init_sprite_grid();

        // The defaults are the first sprite, the first colour for colour 1 and the colour at index
        // 2 for colour 2; index 2 must exist in CLAN_COLORS, since update_sprite reads the table
        // at it.
        this.on_select_color1(0);
        this.on_select_color2(2);
        this.on_sprite_select(0);

        setup_button(this.save, "on_save", LanguageManager.get_key("clan_icon_dialog_select"), "text");
        setup_button(this.close_btn, "close");
    }

    void init_color_grid(UIGrid grid, List<ClanIconColorItem> items, SelectColorDelegate callback)
    {
        GameObject prefab = ResourcesManager.GetPrefab("UIItems/ClanIconColorItem") as GameObject;

        for (int i = 0; i < ClanIcon.CLAN_COLORS.Length; i++)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, prefab);
            // Each item's GameObject is named after its index in the table, and the same index is
            // passed to the item's init.
            go.name = i.ToString();
            ClanIconColorItem item = go.GetComponent<ClanIconColorItem>();
            item.init(ClanIcon.CLAN_COLORS[i], i, callback);
            items.Add(item);
        }
        grid.repositionNow = true;
    }

    void init_sprite_grid()
    {
        GameObject prefab = ResourcesManager.GetPrefab("UIItems/ClanIconSpriteItem") as GameObject;

        for (int i = 0; i < ClanIcon.CLAN_ICONS.Length; i++)
        {
            GameObject go = NGUITools.AddChild(sprite_grid.gameObject, prefab);
            go.name = i.ToString();
            ClanIconSpriteItem item = go.GetComponent<ClanIconSpriteItem>();
            item.init(ClanIcon.CLAN_ICONS[i], i, on_sprite_select);

            _sprite_items.Add(item);
        }
        sprite_grid.repositionNow = true;
    }

    /// <summary>
    /// The index must be a valid position in CLAN_ICONS, since update_sprite reads the table at it.
    /// </summary>
    void on_sprite_select(int index)
    {
        for (int i = 0; i < _sprite_items.Count; i++)
        {
            _sprite_items[i].selected = i == index;
        }
        _current_sprite = index;
        update_sprite();
    }

    void on_select_color1(int index)
    {
        for (int i = 0; i < _color1_items.Count; i++)
        {
            _color1_items[i].selected = i == index;
        }
        _current_color1 = index;
        update_sprite();
    }

    void on_select_color2(int index)
    {
        for (int i = 0; i < _color2_items.Count; i++)
        {
            _color2_items[i].selected = i == index;
        }
        _current_color2 = index;
        update_sprite();
    }

    void update_sprite()
    {
        current_sprite.spriteName = ClanIcon.CLAN_ICONS[_current_sprite];
        // The two chosen colours are combined into the preview sprite's single colour by
        // ColorExtensions.PackClanIconColors.
        current_sprite.color = ColorExtensions.PackClanIconColors(
            ClanIcon.CLAN_COLORS[_current_color1], ClanIcon.CLAN_COLORS[_current_color2]);
    }

    void on_save()
    {
        // The callback gets the indices packed by pack_icon_data, not the colour values
        // themselves.
        _callback.Invoke(ClanIcon.pack_icon_data(_current_sprite, _current_color1, _current_color2));
        close();
    }

    public override bool IsFullScreen
    {
        get
        {
            return true;
        }
    }
}
