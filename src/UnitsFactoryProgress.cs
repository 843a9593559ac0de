/*
 * Progress indicator whose icon sprite can be swapped; a null or empty name leaves the current
 * sprite unchanged.
 */
using UnityEngine;

public class UnitsFactoryProgress : ObjectProgress
{
    public UISprite _icon;

    public void upgrade_icon(string icon)
    {
        if (string.IsNullOrEmpty(icon))
            return;
        _icon.spriteName = icon;
    }
}
