/*
 * Row for donating one unit type to a chat post. refresh shows the player's stock and greys out
 * and disables the button when the unit can't be donated. Pressing the button sends the donation
 * through ChatManager.
 */
using UnityEngine;

public class DonateUnitItem : BaseGuiElement
{
    public UILabel count;
    public UILabel left;
    public UISprite icon;
    public UISprite bg;
    public UIButtonMessage donate;

    public Baseclass unit_bc;
    int _post_id;

    public override void Start()
    {
        setup_button(donate, "on_donate");
    }

    void on_donate()
    {
        ChatManager.Instance.donate_item(_post_id, unit_bc.class_id, UpgradesManager.get_unit_level(unit_bc, 0), unit_bc.size);
    }

    public void init(Baseclass unit, int post_id, string user_id)
    {
        unit_bc = unit;
        _post_id = post_id;
        icon.spriteName = unit_bc.shop_icon;
    }

    public void refresh(int cur_count, int capacity_avaliable)
    {
        var count_avaliable = ItemsManager.count_by_id(unit_bc.class_id);
        // The row is disabled when the player owns none of the unit or the free capacity is below
        // the unit's size; capacity 4 with size 5 disables it.
        var disable = count_avaliable == 0 || capacity_avaliable < unit_bc.size;

        left.text = LanguageManager.get_key("donate_dialog_left", count_avaliable);
        count.text = cur_count.ToString();
        bg.color = disable ? Color.gray : Color.white;
        icon.color = disable ? Color.gray : Color.white;
        donate.collider.enabled = !disable;
    }

    /// <summary>
    /// Same test as refresh, without touching the UI.
    /// </summary>
    public static bool check(Baseclass unit, int capacity_avaliable)
    {
        var count_avaliable = ItemsManager.count_by_id(unit.class_id);
        return !(count_avaliable == 0 || capacity_avaliable < unit.size);
    }
}
