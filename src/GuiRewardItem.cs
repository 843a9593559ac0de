/// <summary>
/// Shows a count and an icon for a money, exp or gold reward; any other name leaves the sprite and
/// tooltip unset. A scale of 0.5 or less picks the small sprite and doubles the scale, so 0.5 draws
/// the small icon at its native width, while 1 draws the large icon unscaled; the icon is made
/// pixel perfect before the width is scaled.
/// </summary>
public class GuiRewardItem : BaseGuiElement
{
    public UILabel count_label;
    public UISprite icon;

    public void init(string reward_name, int count, float scale = 1)
    {
        count_label.text = count.ToString();
        bool small = false;

        string tooltip = string.Empty;
        if (scale <= 0.5f)
        {
            scale *= 2;
            small = true;
        }

        switch (reward_name)
        {
            case "money":
                icon.spriteName = small ? "icon_hud_money" : "icon_hud_money_large";
                tooltip = LanguageManager.get_key("resource_money");
                break;
            case "exp":
                icon.spriteName = small ? "icon_hud_exp" : "icon_hud_exp_large";
                tooltip = LanguageManager.get_key("resource_experience");
                break;
            case "gold":
                icon.spriteName = small ? "icon_hud_gold" : "icon_hud_gold_large";
                tooltip = LanguageManager.get_key("resource_gold");
                break;
        }
        if (!string.IsNullOrEmpty(tooltip))
            setup_tooltip(icon.gameObject, tooltip, TooltipType.String, false);
        
        icon.MakePixelPerfect();
        icon.scale_reliative_width(icon.width * scale);
    }
}
