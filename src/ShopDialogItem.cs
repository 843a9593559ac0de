/*
 * Base shop card whose init, buy, refresh and info methods are overridden by concrete items. The
 * buy button's target is rewired at runtime. on_info dims the card, hides info_hide_container and
 * points the button at hide_info. hide_info reverses all of this and points the button back at
 * buy.
 */
using UnityEngine;

public class ShopDialogItem : BaseGuiElement
{
    public UIButtonMessage info;
    public UIButtonMessage buy_btn;
    public UILabel title;
    public UILabel timer;
    public UILabel counter;
    public UILabel lock_text;
    public UILabel cost;

    public UISprite icon_money;
    public UISprite icon_gold;

    public UISprite bg;

    public GameObject info_hide_container;

    public IconInstaller icon_installer;

    protected bool _info_showed = false;

    [HideInInspector]
    public BaseDialog wnd;

    public virtual void init(object data)
    { }

    public virtual bool isFocused(Baseclass compareTo)
    {
        return false;
    }

    public virtual void refresh()
    { }

    public override void Start()
    {
        setup_button(buy_btn, "buy");
    }

    protected virtual void buy()
    {}

    protected virtual void on_info()
    {
        set_lock(true);

        _info_showed = true;

        info_hide_container.SetActive(false);
        setup_button(buy_btn, "hide_info");
    }

    protected virtual void hide_info()
    {
        set_lock(false);

        _info_showed = false;

        info_hide_container.SetActive(true);
        setup_button(buy_btn, "buy"); 
    }

    public void set_lock(bool flag)
    {
        // Locking greys the background and halves the icon alpha; icon_installer may be
        // unassigned.
        bg.color = flag ? Color.gray : Color.white;

        if (icon_installer)
        {
            icon_installer.alpha = flag ? 0.5f : 1f;
        }
    }

    /// <summary>
    /// Turns off the buy button component and hides the info container; nothing in this class turns
    /// them back on.
    /// </summary>
    public virtual void disable()
    {
        lock_text.text = LanguageManager.get_key("gold_item_locked");
        buy_btn.enabled = false;

        set_lock(true);

        info_hide_container.SetActive(false);
    }
}
