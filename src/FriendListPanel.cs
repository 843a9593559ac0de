/*
 * Horizontal ribbon of friend cells that can slide out of view. init builds an invite cell plus
 * one cell for each friend with a nonzero level, sorted by level descending. refresh_position then
 * shows only the window of _visible_cnt cells starting at _index, laid out left to right. The
 * scroll buttons move _index by one cell or by a page, limited so the window stays inside the
 * list. VisibilityToggle sets a target offset and button angle that Update eases toward until
 * m_finishTime, and stores the new state in SettingsManager.
 */
using System;
using System.Collections.Generic;
using socialapi;
using UnityEngine;

public class FriendListPanel : BaseGuiElement
{
    private const float CELL_WIDTH = 109f;
    private const float CELL_LMARGIN = 137f;
    public UIButtonMessage scroll_left;
    public UIButtonMessage scroll_right;
    public UIButtonMessage scroll_double_left;
    public UIButtonMessage scroll_double_right;
    public UIButtonMessage visibility_toggle_button;
    public Transform m_hidingButton;
    private List<FriendUserCell> _friends;
    private int _index;
    private int _visible_cnt;
    public UISprite bg;
    public Transform m_secondaryAnchor;
    public GameObject friend_ribbon_container;
    private float m_buttonTargetRotation;
    private float m_finishTime = 0f;
    private Vector2 m_targetRelativeOffset = Vector2.zero;
    private float m_floatingTime = 0.75f;    
    
    public FriendListPanel()
    {
        _friends = new List<FriendUserCell>();
        _visible_cnt = 6;
    }

    private Vector2 TargetRelativeOffset
    {
        get { return m_targetRelativeOffset; }
        set { m_targetRelativeOffset = value; }
    }

    private void VisibilityToggle()
    {
        // The ribbon counts as shown when its anchor sits exactly at the origin. Toggling then
        // targets 115 units down with a 180 degree button turn, or back to the origin at 0
        // degrees.
        bool visible = (m_secondaryAnchor.localPosition.magnitude == 0);
        m_finishTime = Time.time + m_floatingTime;
        m_buttonTargetRotation = visible ? 180 : 0;
        TargetRelativeOffset = visible ? new Vector2(0f, -115f) : Vector2.zero;
        // Saves the state being switched to, so a later init can restore a hidden ribbon.
        SettingsManager.friend_list_visible = !visible;
    }

    private void Update()
    {
        if (m_finishTime > 0f)
        {
            if (m_finishTime > Time.time)
            {
                // This is the fraction of the 0.75 s that has elapsed. Each frame lerps from the
                // current position rather than the start, so at 0.25 s elapsed that frame covers a
                // third of the remaining gap.
                float lerpValue = (m_floatingTime - (m_finishTime - Time.time)) / m_floatingTime;
                m_secondaryAnchor.localPosition = Vector2.Lerp(m_secondaryAnchor.localPosition,
                    TargetRelativeOffset, lerpValue);

                var eulerAngles = m_hidingButton.localEulerAngles;
                eulerAngles.z = Mathf.Lerp(eulerAngles.z, m_buttonTargetRotation, lerpValue);
                m_hidingButton.localEulerAngles = eulerAngles;
            }
            else
            {
                // Once time runs out, snaps exactly to the target and stops animating by clearing
                // m_finishTime.
                m_secondaryAnchor.localPosition = TargetRelativeOffset;
                var eulerAngles = m_hidingButton.localEulerAngles;
                eulerAngles.z = m_buttonTargetRotation;
                m_hidingButton.localEulerAngles = eulerAngles;
                m_finishTime = 0f;
            }
        }
    }

    public void init()
    {
        // A ribbon saved as hidden is hidden here by running the same toggle, which then animates
        // it out.
        if (!SettingsManager.friend_list_visible)
            VisibilityToggle();

        setup_button(scroll_left, "on_left");
        setup_button(scroll_right, "on_right");
        setup_button(scroll_double_left, "on_double_left");
        setup_button(scroll_double_right, "on_double_right");
        setup_button(visibility_toggle_button, "VisibilityToggle");
        
        var invite_prefab = ResourcesManager.GetPrefab("UIItems/InviteFriendCell") as GameObject;
        var invite_item = NGUITools.AddChild(m_secondaryAnchor.gameObject, invite_prefab);
        var invite_btn = invite_item.GetComponent<InviteFriendCell>();
        // The invite cell gets no user, and its visit button opens the invite window. It is added
        // first, so it takes the first slot when the list starts empty.
        invite_btn.init(null);
        setup_button(invite_btn.visit_button, "on_invite");
        invite_item.transform.localPosition = new Vector3(CELL_WIDTH, 46, -1);
        _friends.Add(invite_btn);

        var friend_prefab = ResourcesManager.GetPrefab("UIItems/FriendUserCell") as GameObject;
        int counter = 0;
        var cur_friends = FriendsAppList.getFullFriendsInfo();
        // friends_compare puts higher levels first. List.Sort is unstable, so friends with equal
        // levels keep no defined order.
        cur_friends.Sort(friends_compare);
        foreach (SocApiUser user in cur_friends)
        {
            // Friends at level 0 get no cell and do not advance the counter.
            if (user.level == 0) continue;

            invite_item = NGUITools.AddChild(m_secondaryAnchor.gameObject, friend_prefab);
            var item = invite_item.GetComponent<FriendUserCell>();
            item.init(user);
            ++counter;
            // This initial placement is overwritten by refresh_position at the end of init.
            invite_item.transform.localPosition = new Vector3(CELL_LMARGIN + (counter) * CELL_WIDTH, 46, -1);
            _friends.Add(item);
        }

        refresh_position();
    }

    public int friends_compare(SocApiUser friend_a, SocApiUser friend_b)
    {
        if (friend_a.level > friend_b.level)
        {
            return -1;
        }
        if (friend_a.level < friend_b.level)
        {
            return 1;
        }
        return 0;
    }
    
    public void Clear()
    {
        // Destroys every cell, including the invite cell, and leaves _index unchanged.
        foreach (var fr in _friends)
            Destroy(fr.gameObject);
        _friends.Clear();
    }

    private void on_left()
    {
        if (_index > 0)
        {
            --_index;
            refresh_position();
        }
    }

    private void on_right()
    {
        // Moves only while cells remain past the window. For example, with 10 cells and 6 visible,
        // _index stops at 4.
        if (_index + _visible_cnt < _friends.Count)
        {
            ++_index;
            refresh_position();
        }
    }

    private void on_double_left()
    {
        // Steps back by a page of _visible_cnt or to 0, whichever is nearer. For example, from
        // _index 4 it moves by -4.
        int res = Mathf.Max(-_index, -_visible_cnt);
        if (res < 0)
        {
            _index += res;
            refresh_position();
        }
    }

    private void on_double_right()
    {
        // Steps forward by a page or up to the last full window. With 10 cells at _index 0, it
        // adds min(4, 6) = 4.
        int res = Mathf.Min(_friends.Count - _index - _visible_cnt, _visible_cnt);
        if (res > 0)
        {
           _index += res; 
           refresh_position(); 
        }
    }

    private void on_invite()
    {
        // Leaves fullscreen before opening the invite window.
        Screen.fullScreen = false;
        DORDAVIOSocApi.api.showInviteWindow();
    }

    private void refresh_position()
    {
        for (int i = 0; i < _friends.Count; i++)
        {
            // Cells inside the window are enabled and placed from CELL_LMARGIN in CELL_WIDTH
            // steps, so the invite cell moves from its init position to the same layout as the
            // others.
            if (i >= _index && i < _index + _visible_cnt)
            {
                _friends[i].gameObject.SetActive(true);
                _friends[i].transform.localPosition = new Vector3(CELL_LMARGIN + (i - _index) * CELL_WIDTH, 46, -1);
                // Sent with DontRequireReceiver, so cells without a refreshPosition handler do not
                // raise an error.
                _friends[i].SendMessage("refreshPosition", SendMessageOptions.DontRequireReceiver);
                _friends[i].refresh();
            }
            else
                _friends[i].gameObject.SetActive(false);
        }
    }
    
    public void refresh()
    {
        // Refreshes only the visible cells, without moving or toggling them.
        for (int i = 0; i < _friends.Count; i++)
        {
            if (i >= _index && i < _index + _visible_cnt)
            {
                _friends[i].refresh();
            }
        }
    }

    public void disable_friend_ribbon()
    {
        // Parks the anchor at the hidden offset, so a later toggle treats the ribbon as hidden.
        m_secondaryAnchor.localPosition = new Vector3(0f, -115f);
        friend_ribbon_container.gameObject.SetActive(false);
    }
}
