/*
 * Colour swatch button: init sets the swatch from an int colour, and pick_color marks the
 * background green and hands the colour to ColorPicker.
 */
using System;
using UnityEngine;

public class GreedyColorItem : BaseGuiElement
{
    public UISprite color;
    public UISprite bg;
    public UILabel price_label;

    static Color m_color;
    /// <summary>
    /// Shared by all items; it starts as an empty lambda, so calling it before anything is assigned
    /// does nothing.
    /// </summary>
    static Action<Color> m_onColorChange = (c) => {  }; 

    public static Color ChoosenColor
    {
        get { return m_color; }
        set { m_color = value; }
    }

	public void init(int color)
	{
        setup_button(GetComponent<UIButtonMessage>(), "pick_color");

        this.color.color = color.FromIntColor();
	}

    public static System.Action<Color> OnColorChange
    {
        get { return m_onColorChange; }
        set { m_onColorChange = value; }
    }    

    public void pick_color()
    {
        bg.color = Color.green;
        ColorPicker.color_change(color.color, bg);
    }
}
