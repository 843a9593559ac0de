/*
 * Carries a GUI event as a type string plus the sending element, and can copy itself or print
 * itself as text.
 */
using System;
using UnityEngine;

public class GuiEvent : SimpleEvent
{   
    public BaseGuiElement sender;

    public GuiEvent(string type, BaseGuiElement sender)
    {
        this.type = type;
        this.sender = sender;
    }


    public override SimpleEvent clone()
    {
        return new GuiEvent(this.type, this.sender);
    }

    public override string ToString()
    {
        // Throws NullReferenceException when sender is null, because ToString is called on it
        // directly.
        return String.Format("[{0}] {1} {2}", typeof(GuiEvent), this.type, this.sender.ToString());
    }

}
