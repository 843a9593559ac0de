/*
 * A selector cell for one scroll item in the attack panel. Start asks ScrollManager whether the
 * scroll is countless, wires the buttons and calls refresh. A click runs on_use, which either
 * fires an instant scroll at once or hands the scroll to the field as the active "scroll" tool. A
 * press followed by an upward drag, detected in FixedUpdate, takes the same path. Countless
 * scrolls show no count and instead get a cooldown that Update redraws every frame. That cooldown
 * can be cleared for gold through remove_cooldown, then on_reset_cooldown, then
 * on_recharge_scroll.
 */
using System;
using UnityEngine;
using System.Collections;


public class ScrollSelectorItem : UnitSelectorItem
{
    /// <summary>
    /// Upward distance, in scaled screen units, that a held press must travel before FixedUpdate
    /// treats it as a drag that uses the scroll.
    /// </summary>
    const float _drag_req_amount = 100f;

    public UIButtonMessage remove_cooldown_bt;
    public UISprite countdown_sprite;
    public UILabel lock_text;

    /// <summary>
    /// Cooldown end time from ScrollManager, or the full _countdown while the item is fake_used. It
    /// is passed to time_left in update_countDown and reset to 0 after a paid recharge.
    /// </summary>
    int scroll_countdown = 0;
    float _time_left;
    /// <summary>
    /// Fraction of the cooldown still left, computed in update_countDown. It is 1 while fake_used,
    /// and remove_cooldown also uses it to scale the gold price.
    /// </summary>
    float _fill_amount;
    int _countdown;
    /// <summary>
    /// Set once a gold recharge succeeds. After that, remove_cooldown only shows a warning, and
    /// refresh returns false whenever the cooldown shows as active again.
    /// </summary>
    bool _recharged = false;

    bool is_countless = false;  //Счетчик не сгорает после использования
    int _needed_spice_amount;

    bool _pressed = false;
    /// <summary>
    /// MaxValue means no press is recorded, so the drag difference in FixedUpdate can never pass
    /// the threshold.
    /// </summary>
    float _start_mouse_y_pos = float.MaxValue;

    protected override void init_tooltip()
    {
        // The tooltip is registered as a String type and then switched to ScrollDescription, so
        // Tooltip.show picks the scroll prefab. The margin offsets it 130 units vertically.
        var t = setup_tooltip((GameObject)use_btn.gameObject, user_item.baseclass, TooltipType.String, false);
        if ((bool)t)
        {
            t.tooltip_type = TooltipType.ScrollDescription;
            t.margin = new Vector3(12, 130, 0);
        }
    }

    public override void Start()
    {
        is_countless = Singleton<ScrollManager>.Instance.is_countless_scroll(user_item.baseclass);
        if (is_countless)
        {
            // _countdown is only filled for countless scrolls. It is the full cooldown length and
            // the denominator of the fill fraction.
            _countdown = Singleton<ScrollManager>.Instance.countdown(user_item.baseclass);
            setup_button(remove_cooldown_bt, "remove_cooldown");
        }
		// Relies on at least three UIButtonMessage components on this object, in the order use,
		// press, release. With fewer, the indexing throws.
		UIButtonMessage[] button_messages = GetComponents<UIButtonMessage>();
		setup_button(button_messages[0], "on_use");
        setup_button(button_messages[1], "on_press");
        setup_button(button_messages[2], "on_release");
        
        
        refresh();
    }

    protected override void on_use()
    {
        // Clears the drag origin so that a press which ended as a click cannot later register as a
        // drag.
        _start_mouse_y_pos = float.MaxValue;
        if (disabled)
            return;
        // A second click on an already selected item deselects it and tells the panel through
        // on_unuse.
        if (!selected)
        {
            if (user_item.can_use_scroll())
            {
                panel.on_use(user_item);

                if (IsInstantScroll)
                {
                    //Сразу исполняем скроллу
                    MonoSingleton<AttackManager>.Instance.check_attack();
                    MonoSingleton<BuffManager>.Instance.use_skill_scroll(user_item.baseclass);
                    Config.request_queue.add_queued_command("use_item", new Hashtable()
                    {
                        { "item_id", user_item.baseclass.class_id },
                    }, null, null);

                    Config.gui_manager.attack_units_panel.refresh();

                    MonoSingleton<AttackManager>.Instance.AddAttackScroll(user_item.baseclass.class_id);
                }
                else
                {
                    // Targeted scrolls hand control to the field tool. auto_use carries whether
                    // the press is still held, which is true when the drag path in FixedUpdate
                    // called on_use.
                    Config.field.set_tool("scroll", user_item.baseclass, new Hashtable()
                    {
                        { "user_item", user_item },
                        { "auto_use", _pressed},
                        { "selector_item", this}
                    });
                }

                // Set for both instant and targeted scrolls. refresh clears it again when the
                // count reaches 0 or a countless cooldown is running.
                selected = true;
            }
        }
        else
        {
            selected = false;
            panel.on_unuse(user_item);
        }
    }

    void FixedUpdate()
    {
        var mousePos = Input.mousePosition.y * Config.gui_manager.current_scale;
        // Example: a press at scaled y 200 dragged to 310 gives 110 > 100, so the scroll is used
        // once. selected is cleared first so on_use takes the select branch instead of toggling
        // off.
        if (_pressed && mousePos - _start_mouse_y_pos > _drag_req_amount)
        {
            selected = false;
            on_use();
            _start_mouse_y_pos = float.MaxValue;
            _pressed = false;
        }
    }

    void on_press()
    {
        _pressed = true;
        _start_mouse_y_pos = Input.mousePosition.y * Config.gui_manager.current_scale;
    }

    void on_release()
    {
        _pressed = false;
    }

    bool IsInstantScroll
    {
        // A scroll counts as instant when its base class _target parameter is "none".
        get { return user_item.baseclass.get_param<string>("_target") == "none"; }
    }

    /// <summary>
    /// Updates the count label and the cooldown widgets. Returns false when a counted scroll has
    /// none left, or when a recharged countless scroll is on cooldown again; otherwise it returns
    /// true.
    /// </summary>
    public override bool refresh()
    {
        if(!is_countless)
        {
            // The label shows count_with_queue, but the empty check below uses count.
            count.text = user_item.count_with_queue + "x";

            if (user_item.count == 0)
                return false;
        }
        else
        {
            count.text = string.Empty;
        }

        // conutless_scroll_on_refresh reads the _time_left last computed by update_countDown, so a
        // running cooldown deselects the cell.
        if (user_item.count == 0 || conutless_scroll_on_refresh)
            selected = false;

        if (is_countless)
        {
            var active = Singleton<ScrollManager>.Instance.cooldown_active(user_item.baseclass.get_param<int>("_static_id"))
                               || user_item.fake_used;

            // A fake_used item shows the full cooldown; otherwise the real end time for the item's
            // _static_id is used.
            scroll_countdown = user_item.fake_used ?
                               _countdown : Singleton<ScrollManager>.Instance.cooldown_endtime(user_item.baseclass.get_param<int>("_static_id"));
            countdown_sprite.enabled = active;
            lock_text.enabled = active;
            // The remove-cooldown button stays hidden in friend training mode even while the
            // cooldown is active.
            remove_cooldown_bt.gameObject.SetActive(active && Config.mode != StageMode.MODE_FRIEND_TRAINING);

            if (active && _recharged)
                return false;
        }
        else
        {
            countdown_sprite.enabled = false;
            lock_text.enabled = false;
            remove_cooldown_bt.gameObject.SetActive(false);
        }

        return true;
    }

    public void update_countDown()
    {
        if(user_item.fake_used)
        {
            _time_left = _countdown;
            _fill_amount = 1;
            lock_text.text = StringHelper.seconds_to_time(_countdown, 2, false);
        }
        else
        {
            // Example: with _countdown 600 and 150 seconds left, the fill is 0.25 and the label
            // shows seconds_to_time(150).
            _time_left = Singleton<ScrollManager>.Instance.time_left(scroll_countdown);
            _fill_amount = _time_left / _countdown;
            lock_text.text = StringHelper.seconds_to_time(_time_left, 2, false);
        }


        countdown_sprite.fillAmount = _fill_amount;
    }

    void Update()
    {
        if (is_countless)
        {
            update_countDown();
        }
    }

    public bool conutless_scroll_on_refresh
    {
        get { return _time_left > 0; }
    }

    bool is_scroll_used
    {
        get
        {
            return Singleton<ScrollManager>.Instance.is_scroll_used(user_item.baseclass.class_id);
        }
    }

    void remove_cooldown()
    {
        // Clears the field's active tool first, so a targeted scroll is not left armed while the
        // dialog is open.
        Config.field.reset_tool();
        if (_recharged)
        {
            Config.gui_manager.spawn_error_text(LanguageManager.get_key("remove_scroll_cooldown_warning"));

            return;
        }

        // Price scales with the remaining fraction and rounds up. Example: recharge_amount 40 at
        // fill 0.25 costs 10 gold, and at fill 0.01 (0.4) it still costs 1.
        _needed_spice_amount = Mathf.CeilToInt(Singleton<ScrollManager>.Instance.recharge_amount(user_item.baseclass) * _fill_amount);
        GenericBaseDialog<GoldActionDialog>.show_dialog(new Hashtable()
        {
            {"title", LanguageManager.get_key("remove_scrool_cooldown_title")},
            {"text",  LanguageManager.get_key("remove_scroll_cooldown_text_inv", _needed_spice_amount)},
            {"gold", _needed_spice_amount},
            {"on_ok",  new SimpleDelegate(on_reset_cooldown)},
            {"on_cancel", null}
        });
    }

    void on_reset_cooldown()
    {
        // With too little gold, the gold shop opens and no request is sent.
        if (_needed_spice_amount > (int)Config.app_user.gold)
        {
            GenericBaseDialog<GoldsShopDialog>.show_dialog(new Hashtable()
            {
                { "hide_back", true },
                { "gold_only", true },
                { "title", "scroll_recharge_shop_title" }
            });
            return;
        }

        // on_recharge_scroll runs as the success callback of this queued request.
        Config.request_queue.add_queued_command("remove_scroll_cooldown", new Hashtable()
        {
            { "item_id", user_item.baseclass.class_id}
        }, new SimpleDelegate(on_recharge_scroll), null);
    }

    void on_recharge_scroll()
    {
        StatisticsManager.track_use_gold("Reset Relic Cooldown (Battle)", user_item.baseclass.item_name, _needed_spice_amount);

        // _recharged is set before refresh so the active-and-recharged check applies.
        // scroll_countdown is zeroed after refresh because refresh would otherwise write the old
        // end time back.
        _recharged = true;
        refresh();
        scroll_countdown = 0;
        remove_cooldown_bt.gameObject.SetActive(false);
    }
}
