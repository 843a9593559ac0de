/*
 * Casts the passed object to Baseclass and adds its shop icon as a sprite child, pivoted top-left
 * at depth 1 and scaled to 76 by 76.
 */
using UnityEngine;

public class BarrackUnits : BaseGuiElement
{
    public GameObject icon_container;

    private Baseclass baseclass;

    public void init(object data)
    {
        baseclass = data as Baseclass;

        var shop_icon = NGUITools.AddSprite(gameObject, Config.gui_manager.icons_atlas, baseclass.shop_icon);
        shop_icon.pivot = UIWidget.Pivot.TopLeft;
        shop_icon.depth = 1;
        shop_icon.transform.localScale = new Vector3(76, 76, 1);
        shop_icon.transform.localPosition = new Vector3(-38, 37, 0);
    }
}
