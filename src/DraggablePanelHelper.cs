/*
 * Gives a scroll view button-driven scrolling, where each wired button adds a small momentum kick
 * in one direction.
 */
using UnityEngine;

//Helper for UIButtons to scroll in a DraggablePanel.
public class DraggablePanelHelper : BaseGuiElement
{
    public UIButtonMessage left;
    public UIButtonMessage right;
    public UIButtonMessage up;
    public UIButtonMessage down;
    public UIScrollView panel;
    
    public bool continues_scroll = false;
    public float scroll_speed = 1f;

    public override void Start()
    {
        // In continuous mode no button is wired and the panel position is not reset here.
        if (continues_scroll)
            return;

        if (left)
            setup_button(left, "on_left");

        if (up)
            setup_button(up, "on_up");

        if (right)
            setup_button(right, "on_right");

        if (down)
            setup_button(down, "on_down");

        if (panel)
            panel.ResetPosition(true);
    }

    private void on_left()
    {
        // The momentum is 1% of the panel's momentumAmount times scroll_speed. Left is positive x
        // and right negative; up is negative y and down positive.
        panel.currentMomentum = new Vector2(0.01f * panel.momentumAmount * scroll_speed, 0);
    }

    private void on_right()
    {
        panel.currentMomentum = new Vector2(-0.01f * panel.momentumAmount * scroll_speed, 0);
    }

    private void on_up()
    {
        panel.currentMomentum = new Vector2(0, -0.01f * panel.momentumAmount * scroll_speed);
    }

    private void on_down()
    {
        panel.currentMomentum = new Vector2(0, 0.01f * panel.momentumAmount * scroll_speed);
    }
}
