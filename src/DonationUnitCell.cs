/// <summary>
/// Shows a donated unit's shop icon with a tooltip of its name, the localized short level word and
/// its level; hide and show toggle it.
/// </summary>
public class DonationUnitCell : BaseGuiElement
{
    public UISprite unit_icon;

    public void init(Baseclass unit, int level)
    {
        unit_icon.spriteName = unit.shop_icon;
        setup_tooltip(gameObject, unit.name + " " + LanguageManager.get_key("short_level") + " " + level, TooltipType.String, true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void show()
    {
        gameObject.SetActive(true);
    }
}
