/*
 * Shows one daily gift as a selectable shop cell. init reads the gift's id, count, title and icon
 * from a hashtable and sets up the icon, then refresh locks or unlocks the cell by its count.
 * Pressing the buy button passes this item to the on_selected callback, and IsChecked reads and
 * writes whether the check icon is visible.
 */
using UnityEngine;


public class DailyGiftDialogItem : ShopDialogItem
{
    public System.Collections.Hashtable data;
    public int gift_id;
    public int number;
    public bool IsChecked
    {
        get
        {
            return this.check_icon.gameObject.activeSelf;
        }
        set
        {
            this.check_icon.gameObject.SetActive(value);
        }
    }

    public DailyGiftSelected on_selected;

    public UILabel number_label;
    public UISprite check_icon;

    public override void Start()
    {
        // The string must match the private method on_select below.
        setup_button(buy_btn, "on_select");
    }

    public override void init(object obj)
    {
        data = obj as System.Collections.Hashtable;

        gift_id = int.Parse(data["gift_id"].ToString());
        // This is a direct unboxing cast, so the "number" entry must hold a boxed int and any
        // other boxed type throws; gift_id is parsed from text instead.
        number = (int)data["number"];
        title.text = LanguageManager.get_key(data["title"].ToString());

        // on_selected stays null when the hashtable has no "on_select" entry, and on_select then
        // does nothing.
        if (data.ContainsKey("on_select"))
            on_selected = data["on_select"] as DailyGiftSelected;

        string icon_sprite_name = data["icon"].ToString();

        icon_installer.IconPivot = UIWidget.Pivot.Center;
        icon_installer.reliativeWidth = 180f;
        icon_installer.depth = 2;

        // Icon names containing "gold" come from the bonus atlas at default size; all others use
        // the icons atlas and get the offset and 224 by 182 size below.
        icon_installer.SetupIcon(icon_sprite_name, icon_sprite_name.Contains("gold") ? Config.gui_manager.bonus_atlas : Config.gui_manager.icons_atlas);
        lock_text.text = LanguageManager.get_key("gift_lock_text");

        if (!icon_sprite_name.Contains("gold"))
        {
            icon_installer.IconPosition = new Vector3(0f, -10.5f, 0f);
            icon_installer.Widget.dimension = new Vector2(224, 182);
        }

        refresh();
    }

    public override void refresh()
    {
        number_label.text = string.Format("x{0}", number);

        // A count of 0, for example, shows the lock text, hides the x0 label and disables the
        // button.
        if (number > 0)
            unlock();
        else
            set_lock();
    }

    public void set_lock()
    {
        icon_installer.IconColor = Color.grey;
        buy_btn.enabled = false;
        lock_text.gameObject.SetActive(true);
        number_label.gameObject.SetActive(false);
        check_icon.gameObject.SetActive(false);
    }

    public void unlock()
    {
        icon_installer.IconColor = Color.white;
        buy_btn.enabled = true;
        lock_text.gameObject.SetActive(false);
        number_label.gameObject.SetActive(true);
    }
        
    private void on_select()
    {
        if (on_selected != null)
            on_selected(this);
    }
}
