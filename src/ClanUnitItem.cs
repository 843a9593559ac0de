/*
 * Shows one donated unit. It looks up the unit's base class by item id to get the shop icon, then
 * shows level and count and, when a sender is set, a tooltip naming the sender.
 */
using UnityEngine;


public class ClanUnitItem : BaseGuiElement
{
    public UILabel level;
    public UILabel count;
    public UISprite icon;
    public UISprite bg;
    public UIButtonMessage remove_btn;

    public Baseclass unit_bc;

    public void init(DonateData data)
    {
        unit_bc = DataListBase<ObjectsList, Baseclass>.get_by_id(data.item_id);

        level.text = data.level.ToString() + " " + LanguageManager.get_key("short_level");
        count.text = data.count.ToString();
        icon.spriteName = unit_bc.shop_icon;

        setup_button(remove_btn, "remove_donated_unit");

        if(!string.IsNullOrEmpty(data.sender))
            setup_tooltip(gameObject, data.sender, TooltipType.String, true);
    }

    void remove_donated_unit()
    {
    }
}
