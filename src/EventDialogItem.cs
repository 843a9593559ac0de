/*
 * List cell for one event. Init fills the name, icon and an optional ribbon from the event's
 * Hashtable. Clicking calls the on_selected callback with this cell, so the owner can mark the
 * selected cell through is_selected.
 */
using System.Collections;
using UnityEngine;

public class EventDialogItem : BaseGuiElement
{
    public UISprite event_icon;
    public UILabel event_name;
    public IconInstaller icon;
    public new UIButtonMessage select_btn;
    public OnEventSelected on_selected;
    public UISprite sales_ribbon;
    public UILabel ribbon_label;
    public UISprite bg;

    [HideInInspector]
    public Hashtable event_data;
    bool _is_selected;

    public void Init(Hashtable data)
    {
        event_data = data;
        // The ribbon shows only when there is a ribbon_label key and no ribbon_label_off_on_icon
        // key; the name and icon keys are read without any check.
        if (data.ContainsKey("ribbon_label") && !data.ContainsKey("ribbon_label_off_on_icon"))
        {
            sales_ribbon.enabled = true;
            ribbon_label.text = LanguageManager.get_key(data["ribbon_label"].ToString());
        }
        event_name.text = LanguageManager.get_key(data["name"].ToString());
        setup_button(select_btn, "on_select");
        
        icon.IconScale = new Vector2(182, 179);
        icon.depth = 3;
        icon.SetupIcon(data["icon"].ToString(), null);
    }

    void on_select()
    {
        if (on_selected != null)
            on_selected(this);
    }

    public bool is_selected
    {
        set
        {
            // Write-only; the background sprite is swapped only when the state actually changes.
            if (_is_selected != value)
            {
                if (value)
                    bg.spriteName = "dialog_cell_active";
                else
                    bg.spriteName = "dialog_cell";
            }
            _is_selected = value;
        }
    }

    public virtual void refresh()
    {
    }

}
