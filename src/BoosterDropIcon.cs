/*
 * On the first init only, sets the icon from the scroll's shop icon at 20 by 20 and hides the
 * object; _inited makes later calls return at once.
 */
using UnityEngine;

public class BoosterDropIcon : BaseGuiElement
{
    public IconInstaller icon;
    private bool _inited;

    public void init(Baseclass dropped_scroll_bc)
    {
        if (_inited) return;
        icon.SetupIcon(dropped_scroll_bc.shop_icon, (UIAtlas)null);
        icon.IconScale = new Vector2(20f, 20f);
        cachedGameObject.SetActive(false);
        _inited = true;
    }
}
