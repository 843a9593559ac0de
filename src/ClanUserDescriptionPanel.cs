/*
 * Shows a drop-down panel that lists the donations a clan member has sent, kept on screen under
 * that member's ClanUserItem. init resets the panel, builds a pool of donation rows and subscribes
 * to "toggle_user_info" from clan_info_panel. Each toggle opens the panel for the sender, or
 * closes it and, when a different member was clicked, queues an open for that member after the
 * close tween ends. Opening fills the pooled rows, fades alpha in and tweens the bottom anchor
 * from 312 to 0, and closing does the reverse. After either one, the list's scroll view is
 * refreshed once its grid has finished repositioning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClanUserDescriptionPanel : BaseGuiElement
{
    private const int panel_closed_anchor_value = 312;

    public UILabel title_donation;
    public UILabel title_clan_member;
    public UILabel title_time;

    public UIGrid donation_items;

    public UISprite bg;

    public UIPanel panel;
    public GameObject clipping_snap;

    public ClanInfoPanel clan_info_panel;

    public TweenAlpha alpha_animation;
    public TweenAnchor anchor_tween;

    private ClanUserItem _target;
    private float open_animation_time = 0.5f;
    private int last_tween_id = 0;

    private List<UserDonationItem> items = new List<UserDonationItem>();
    
    private Transform _snap_target;
    private bool is_destroyed = false;

    public void Start()
    {
        this.title_donation.text = LanguageManager.get_key("clan_user_info_donation_title");
        this.title_clan_member.text = LanguageManager.get_key("clan_user_info_clan_member_title");
        this.title_time.text = LanguageManager.get_key("clan_user_info_time_title");
    }

    public void init()
    {
        reset();
        // Points the anchor tween at the panel's bottom anchor, so every open and close animation
        // moves that anchor.
        this.anchor_tween.cachedAnchor = this.panel.bottomAnchor;

        if (this.items.Count == 0)
            create_user_donation_items();

        clan_info_panel.events.addEventListener("toggle_user_info", on_clan_member_info_toggle);
    }

    public void OnDestroy()
    {
        is_destroyed = true;
    }

    private void create_user_donation_items()
    {
        // Rows are not built once the object has been destroyed.
        if (is_destroyed)
            return;
        
        GameObject prefab = ResourcesManager.GetPrefab(user_donation_item_prefab_path) as GameObject;

        // The pool holds max_donation_sends_stored rows, created inactive and filled later by
        // init_user_donation_items.
        for (int i = 0; i < SharedConfig.max_donation_sends_stored; i++)
        {
            GameObject item = NGUITools.AddChild(this.donation_items.gameObject, prefab);
            UserDonationItem item_script = item.GetComponent<UserDonationItem>();
            item_script.deactivate();
            item.name = "0";

            items.Add(item_script);
        }
    }


    private string user_donation_item_prefab_path
    {
        get
        {
            return "UIItems/UserDonationItem";
        }
    }

    public void show()
    {
        this.gameObject.SetActive(true);
    }

    public void hide()
    {
        this.gameObject.SetActive(false);
    }


    public void show_animated(ClanUserItem target)
    {
        this._target = target;
        this.show_animated();
    }

    public void queue_show_animated(ClanUserItem target)
    {
        // While a tween is running, show_animated is added as a one-shot finish callback. It reads
        // _target when it runs, so in that path the assignment below decides which member opens.
        if (this.anchor_tween.enabled == true)
        {
            EventDelegate Delegate = new EventDelegate(this.show_animated);
            Delegate.oneShot = true;
            this.anchor_tween.AddOnFinished(Delegate);
        }
        else
            this.show_animated();


        // The previous member is marked as closed before the new one takes over as _target.
        if (this._target != target)
            this._target.is_opened = false;

        this._target = target;
    }

    private void show_animated()
    {
        this.show();

        // LateUpdate follows this transform, so the panel keeps moving with the member row when
        // the list scrolls or repositions.
        this._snap_target = target.cachedTransform;

        ClanUserBase clan_user = target.clan_user;
        Hashtable donation_data = clan_user.donation_data_sent;

        init_user_donation_items(donation_data);

        this.cachedTransform.position = target.cachedTransform.position;

        this.start_opening_animation();

        this._target.is_opened = true;

        clan_info_panel.items_container.repositionNow = true;
    }

    public void hide_animated()
    {
        this._target.is_opened = false;
        this.start_hide_animation();
        clan_info_panel.items_container.repositionNow = true;
    }

    private void init_user_donation_items(Hashtable donation_data)
    {
        if (this.items.Count == 0)
            create_user_donation_items();


        // This assumes donation_data holds no more entries than the pool has rows.
        int k = 0;
        if (donation_data != null)
        foreach (Hashtable data in donation_data.Values)
        {
            items[k].show(data);
            if (data.ContainsKey("time") && data["time"] != null)
            {
                // The row name stores int.MaxValue minus the time, so a later time gives a smaller
                // number. For example, time 100 gives "2147483547". The cast needs a boxed int.
                items[k].name = (int.MaxValue - ((int)data["time"])).ToString();
            }
            else
                items[k].name = "0";
            k++;
        }

        // Rows left over are hidden and named int.MaxValue, the largest value any filled row can
        // get.
        for (; k < items.Count; k++)
        {
            items[k].deactivate(); 
            items[k].name = int.MaxValue.ToString();
        }

        this.donation_items.Reposition();
    }

    public void LateUpdate()
    {
        if (this._snap_target != null)
            this.cachedTransform.position = _snap_target.position;
    }

    private void start_opening_animation()
    {
        alpha_animation.from = this.panel.alpha;
        alpha_animation.to = 1.0f;
        alpha_animation.ResetToBeginning();
        alpha_animation.Play();

        // The anchor jumps to the closed value before the tween starts, so every open slides the
        // full 312 to 0 even if a close tween was cut short.
        this.panel.bottomAnchor.absolute = panel_closed_anchor_value;
        this.anchor_tween.ClearCallbacks();
        this.anchor_tween.from = this.panel.bottomAnchor.absolute;
        this.anchor_tween.to = 0;
        EventDelegate Delegate = new EventDelegate(this.on_open_animation_finished);
        Delegate.oneShot = true;
        this.anchor_tween.AddOnFinished(Delegate);
        this.anchor_tween.ResetToBeginning();
        this.anchor_tween.Play();
    }

    private void on_open_animation_finished()
    {
        // If the grid is still repositioning, the scroll refresh waits for on_reposition_finished.
        // The handler for that event also removes itself, so it runs only once.
        if (clan_info_panel.items_container.is_repositioning == true)
        {
            clan_info_panel.items_container.on_reposition_finished += this.on_grid_repositioning_finished;
        }
        else
        {
            clan_info_panel.view.enabled = true; // after grid resposition
            clan_info_panel.view.DisableSpring();
            clan_info_panel.view.UpdateScrollbars(true);
            clan_info_panel.view.RestrictWithinBounds(false);
        }
    }

    private void start_hide_animation()
    {
        alpha_animation.from = this.panel.alpha;
        alpha_animation.to = 0.0f;
        alpha_animation.ResetToBeginning();
        alpha_animation.Play();

        this.anchor_tween.ClearCallbacks();
        this.anchor_tween.from = this.panel.bottomAnchor.absolute;
        this.anchor_tween.to = panel_closed_anchor_value;
        EventDelegate Delegate = new EventDelegate(this.on_hide_animation_completed);
        Delegate.oneShot = true;
        this.anchor_tween.AddOnFinished(Delegate);
        this.anchor_tween.ResetToBeginning();
        this.anchor_tween.Play();
    }

    private void on_hide_animation_completed()
    {
        this.hide();

        if (clan_info_panel.items_container.is_repositioning == true)
        {
            clan_info_panel.items_container.on_reposition_finished += this.on_grid_repositioning_finished;
        }
        else
        {
            clan_info_panel.view.DisableSpring();
            clan_info_panel.view.UpdateScrollbars(true);
            clan_info_panel.view.RestrictWithinBounds(false);
        }
    }

    private void on_grid_repositioning_finished()
    {
        clan_info_panel.items_container.on_reposition_finished -= on_grid_repositioning_finished;

        clan_info_panel.view.DisableSpring();
        clan_info_panel.view.UpdateScrollbars(true);
        clan_info_panel.view.RestrictWithinBounds(false);
    }


    /// <summary>
    /// During a tween the anchor is between 0 and 312, so both is_opened and is_closed are false. A
    /// toggle in that state goes to the hide branch.
    /// </summary>
    public bool is_opened
    {
        get
        {
            return ( (panel.bottomAnchor.absolute == 0) && this.gameObject.activeSelf );
        }
    }

    public bool is_closed
    {
        get
        {
            return (panel.bottomAnchor.absolute == panel_closed_anchor_value || this.gameObject.activeSelf == false);
        }
    }

    public ClanUserItem target
    {
        get
        {
            return this._target;
        }
    }

    /// <summary>
    /// Leaves the panel hidden, closed and fully transparent with no target, so the next open
    /// animates from the closed state.
    /// </summary>
    public void reset()
    {
        this.hide();
        _target = null;
        _snap_target = null;
        panel.bottomAnchor.absolute = panel_closed_anchor_value;
        panel.UpdateAnchors();
        panel.alpha = 0.0f;
    }

    private void on_clan_member_info_toggle(SimpleEvent ev)
    {
        if ((ev is GuiEvent) == false)
            return;

        GuiEvent ge = ev as GuiEvent;
        ClanUserItem target = ge.sender as ClanUserItem;
        if (is_closed == true)
        {
            show_animated(target);
        }
        else
        {
            // hide_animated clears the tween callbacks and adds its own before queue_show_animated
            // adds its callback. So when the tween ends, the panel hides first and then opens for
            // the new target.
            hide_animated();
            if (target != this.target)
                queue_show_animated(target);
        }
    }
}
