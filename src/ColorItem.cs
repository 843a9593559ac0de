/*
 * Shows a color swatch that can be clicked. init sets the swatch color from an int and wires the
 * click to pick_color, which marks the background green and passes the swatch color and the
 * background to ColorPicker. ChoosenColor and OnColorChange are static, so every instance shares
 * them, and OnColorChange starts as a delegate that does nothing.
 */
using UnityEngine;
using System;

public class ColorItem : BaseGuiElement
{
    public UISprite color;
    public UISprite bg;

    private static Color m_color;
    private static Action<Color> m_onColorChange = c => {};

    public static Color ChoosenColor
    {
        get
        {
            return m_color;
        }
        set
        {
            m_color = value;
        }
    }

    public void init(int color)
    {
        setup_button(GetComponent<UIButtonMessage>(), "pick_color");
        this.color.color = ColorExtensions.FromIntColor(color);
    }

    public static Action<Color> OnColorChange
    {
        set
        {
            m_onColorChange = value;
        }
        get
        {
            return m_onColorChange;
        }
    }
    public void pick_color()
    {
        bg.color = Color.green;
        ColorPicker.color_change(color.color, bg);
    }
}
