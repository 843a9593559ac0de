/// <summary>
/// Offers a single clan attack in the unit selector. refresh enables the use button only when the
/// user has a clan, has not used the fake attack and has at least one donation entry, and deselects
/// the item otherwise. on_use clears the panel's choice, selects this item and arms the clan attack
/// tool on the clan hall class.
/// </summary>
public class AttackClanItem : UnitSelectorItem
{
    public ClanIcon clan_icon;
    bool _was_locked = false;
    public UILabel clan_units;

    public override void init(UserItem user_item)
    {
        clan_icon.icon = Config.app_user.ClanUser.clan_icon;
        clan_units.text = LanguageManager.get_key("attack_clan_unit_title");
        refresh();
    }

    public override bool refresh()
    {
        bool is_available = !_was_locked && Config.app_user.has_clan && !Config.app_user.ClanUser.fake_attack_used &&
            Config.app_user.ClanUser.donate_data.Count > 0;

        if (is_available)
            count.text = "1x";
        if (!is_available)
            selected = false;

        use_btn.collider.enabled = is_available;

        return is_available;
    }

    protected override void on_use()
    {
        panel.on_use(null);
        selected = true;
        Config.field.set_tool("clan_attack_tool", ObjectBase.class_baseclass_from_name("HumanClanHall"));
    }
}
