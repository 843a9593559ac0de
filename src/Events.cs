/// <summary>
/// Gathers event names as string constants, grouped by topic: boosters, heroes, war, gold shop and
/// tutorial buttons, fullscreen, and hero control.
/// </summary>
public class Events
{
    public const string ALL_BOOSTER_ITEMS_OPENED = "all_booster_items_opened";

    public const string HERO_DEPLOYED = "hero_deployed";
    public const string HERO_DIED = "hero_died";

    /// <summary>
    /// The identifier and its value are spelled differently, and string comparisons see only the
    /// value, so keep the value if renaming.
    /// </summary>
    public const string BOOMBER_AWAY = "bomber_away";
    public const string WAR_END = "war_end";

    public const string GOLD_SHOP_DIALOG_INIT_COMPLETE = "gold_shop_dialog_init_complete";
    public const string BT_SKIP_TUTORILAS_CLICKED = "bt_skip_tutorials_clicked";

    
    public const string FAKE_ATTACK_CLICKED = "fake_attack_clicked";

    public const string FULLSCREEN_BT_CLICKED = "fullscreen_bt_clicked";

    public const string HERO_START_CONTROLL = "hero_start_controll";
    public const string HERO_COMMAND = "hero_command";

}
