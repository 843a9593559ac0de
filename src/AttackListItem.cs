/*
 * Fills one row of an attack log from an AttackListItemBase: name, stars, result colours, clan,
 * time ago, money or training mode, replay and share buttons, and a paged strip of unit icons.
 * init must run first; it stores the record, creates up to six CampUnits slots, then calls
 * refreshPanel and refresh. The unit string is split on '|' into entries of two integers and an
 * optional text part, separated by ':'. ArrowLeft and ArrowRight page through these entries six at
 * a time, reusing the same slots. The button handlers pass revenge, training, replay, share and
 * profile popup actions to managers reached through Config and MonoSingleton.
 */
using System.Collections.Generic;
using System;

public class AttackListItem : BaseGuiElement
{
    /// <summary>
    /// Reusable unit icon slots created in init; refreshPanel fills them in list order, so their
    /// count caps how many entries one page shows.
    /// </summary>
    private readonly List<CampUnits> m_childs = new List<CampUnits>();
    private int m_unitListOffset;
    private AttackListItemBase _attack;
    /// <summary>
    /// The '|'-split unit entries kept for paging; both arrow handlers do nothing while this is
    /// null, that is, before init.
    /// </summary>
    private string[] m_attackBuf;

    public UILabel attacker_money;
    public UILabel attacker_pvp;
    public UIGrid attacker_units;
    public UILabel attacker_name;
    public UILabel attacker_clan;
    public UILabel destroy_percent;
    public UILabel revenged_label;
    public UILabel replay_status;
    public UILabel lost_pvp_points;
    public UILabel status;
    public UISprite status_back;
    public UISprite rang_icon;
    public UILabel time_ago;

    public UIButtonMessage btn_replay;
    public UIButtonMessage btn_revenge;
    public UIButtonMessage btn_share;
    public UIButtonMessage m_btnLeft;
    public UIButtonMessage m_btnRight;
    public UIButtonMessage btn_show_popup;

    public ClanIcon clan_icon;

    public UISprite[] stars;
    public UISprite essence_icon;
    public UISprite rating_icon;

    public UISprite line1;
    public UISprite line2;
    public UISprite background;

	public UISprite attack_mode_sprite;
	public UILabel attack_mode_label;

    private static UnityEngine.Color COLOR_WIN = new UnityEngine.Color(0.4509804f, 0.8235294f, 0.09019608f);
    private static UnityEngine.Color COLOR_LOSE = UnityEngine.Color.red;

    /// <summary>
    /// Page size for the unit strip: the most slots init creates and the step each arrow moves the
    /// offset.
    /// </summary>
    private static int m_unitListDeltaOffset = 6;

    public int UnitListOffset
    {
        get { return m_unitListOffset; }
        set { m_unitListOffset = value; }
    }

    public void ArrowLeft()
    {
        if (m_attackBuf != null)
        {
            // The compound assignment stores the new offset and passes it on. There is no clamping
            // here, because refreshPanel hides the left arrow on the first page and the right
            // arrow on the last.
            refreshPanel(m_attackBuf, UnitListOffset -= m_unitListDeltaOffset);
        }
    }

    public void ArrowRight()
    {
        if (m_attackBuf != null)
        {
            refreshPanel(m_attackBuf, UnitListOffset += m_unitListDeltaOffset);
        }
    }
	
    public void refresh()
    {
        // The revenged label shows only on incoming attacks that were already revenged. Revenge is
        // offered only for non-training logs whose Flag is not 2 and that are not yet revenged.
        revenged_label.gameObject.SetActive(_attack.Revenged && !_attack.IsAttack);
        revenged_label.text = LanguageManager.get_key(@"attack_revenged");

        btn_revenge.gameObject.SetActive(!_attack.IsTraining && _attack.Flag != 2 && !_attack.Revenged);
    }

    public void refreshPanel(string[] newItems, int startIndex, int _diff = 0)
    {

        // This is a non-generic enumerator over the array, so entries come back as object and are
        // cast with as.
        var items = newItems.GetEnumerator();

        // Example with 14 entries: at start 6 both arrows show, since 6 > 0 and 12 < 14; at start
        // 12 the right arrow hides, since 18 < 14 is false.
        m_btnLeft.gameObject.SetActive(startIndex > 0);
        m_btnRight.gameObject.SetActive(startIndex + m_unitListDeltaOffset < newItems.Length);

        // Skips the first startIndex entries; a negative start skips nothing and so acts like 0.
        for (int i = 0; i < startIndex; ++i)
            items.MoveNext();

        // Hides every slot first, so slots past the last entry stay hidden on a short page.
        foreach (CampUnits instance in m_childs)
            instance.gameObject.SetActive(false);

        IEnumerator<CampUnits> childs = m_childs.GetEnumerator();

        // Pairs entries with slots in order and stops when either runs out.
        while (items.MoveNext() && childs.MoveNext())
        {
            string item = items.Current as string;

            CampUnits chld = childs.Current;

            chld.gameObject.SetActive(true);

            // The first part is looked up as an ObjectsList id and the second is parsed as an
            // integer. An optional third part goes to the slot as text; without it the slot gets
            // an empty string.
            string[] unit = item.Split(':');

            try
            {
                if (unit.Length > 2)
                {
                    chld.init(DataListBase<ObjectsList, Baseclass>.get_by_id(Int32.Parse(unit[0])), Int32.Parse(unit[1]), unit[2]);
                }
                else
                {
                    chld.init(DataListBase<ObjectsList, Baseclass>.get_by_id(Int32.Parse(unit[0])), Int32.Parse(unit[1]), String.Empty);
                }
            }
            catch (Exception ex)
            {
                // A bad entry is only logged, such as an empty string or one without ':', which
                // fails in Parse or on the index. Its slot stays active.
                UnityEngine.Debug.LogWarning(ex.ToString());
            }
        }
    }

    public void init(AttackListItemBase item)
    {
        _attack = item;

        // Kept for the arrows; the same string is split again into units below.
        m_attackBuf = _attack.Units.ToString().Split('|');

        attacker_name.text = _attack.display_name;

        stars_setup(_attack.Stars);

        // Age of the attack in seconds against server time; it also names the GameObject and feeds
        // the time-ago text.
        int seconds = Config.scene.server_time - _attack.EndTime;

        gameObject.name = seconds.ToString();

        setup_button(m_btnLeft, @"ArrowLeft");
        setup_button(m_btnRight, @"ArrowRight");

        string[] units = _attack.Units.ToString().Split('|');

        if (units.Length > 0)
        {

            var prefab = ResourcesManager.GetPrefab(@"UIItems/CampUnits") as UnityEngine.GameObject;
            int cnt = 0;

            // Creates slots starting at UnitListOffset. cnt also counts empty entries, which are
            // skipped without a slot, so at most six slots exist and each empty entry uses up one
            // of the six.
            for (int i = UnitListOffset; i < units.Length; ++i)
            {
                string unit = units[i];

                if (cnt++ >= m_unitListDeltaOffset)
                    break;

                if (string.IsNullOrEmpty(unit))
                    continue;

                UnityEngine.GameObject go = NGUITools.AddChild(attacker_units.gameObject, prefab);
                CampUnits _unit = go.GetComponent<CampUnits>();

                m_childs.Add(_unit);

                _unit.icon_shield.gameObject.SetActive(false);
            }
            attacker_units.Reposition();
        }

        // Draws the first page starting at index 0, not at UnitListOffset.
        refreshPanel(units, 0);

        destroy_percent.text = item.Buildings + @"%";

        // Only Success 0 counts as a loss; any other value is drawn as a win.
        if (_attack.Success == 0)
        {
            status.text = LanguageManager.get_key(@"attack_list_lost");

            line1.color = COLOR_LOSE;
            line2.color = COLOR_LOSE;
            background.color = COLOR_LOSE;
        }
        else
        {
            status.text = LanguageManager.get_key(@"attack_list_win");

            line1.color = COLOR_WIN;
            line2.color = COLOR_WIN;
            background.color = COLOR_WIN;
        }

        attacker_pvp.text = _attack.PvpPoints.ToString();

        // Only an exactly empty clan name hides the clan label and icon.
        if (item.ClanName != string.Empty)
        {
            attacker_clan.text = item.ClanName;
            clan_icon.icon = item.ClanIcon;
        }
        else
        {
            attacker_clan.gameObject.SetActive(false);
            clan_icon.sprite.gameObject.SetActive(false);
        }

        setup_button(btn_show_popup, @"on_show_popup");

        string secondsText = StringHelper.seconds_to_time(seconds, 2, false);
        time_ago.text = LanguageManager.get_key(@"attack_list_time_ago", secondsText);

        // Training logs hide money, lost points, essence and rating and show the attack mode
        // instead. Flag 3 reads as attack and any other value as defence.
        if (_attack.IsTraining)
        {
            attacker_money.gameObject.SetActive(false);
            lost_pvp_points.gameObject.SetActive(false);

			attack_mode_label.gameObject.SetActive(true);
			attack_mode_label.text = LanguageManager.get_key((_attack.Flag != 3) ? "attack_list_flag_defence" : "attack_list_flag_attack");
			attack_mode_sprite.gameObject.SetActive(true);
			
            essence_icon.gameObject.SetActive(false);
            rating_icon.gameObject.SetActive(false);

            btn_revenge.gameObject.SetActive(false);
        }
        else
        {
            attacker_money.text = StringHelper.format_cost(_attack.Money, @" ");
            lost_pvp_points.text = _attack.Rating.ToString();

            setup_button(btn_revenge, @"on_revenge", LanguageManager.get_key(@"attack_list_revenge"), @"text");
        }

        // Without a replay, both the replay and share buttons hide and the replay status shows; a
        // replay that is already shared hides only the share button.
        if (_attack.HasReplay)
        {
            btn_replay.gameObject.SetActive(true);
            replay_status.cachedGameObject.SetActive(false);

            setup_button(btn_replay, @"on_replay", LanguageManager.get_key(@"replay_btn"), @"text");

            if (_attack.IsShared)
            {
                btn_share.gameObject.SetActive(false);
            }
            else
            {
                setup_button(btn_share, @"on_share_replay", LanguageManager.get_key(@"attack_list_share"), @"text");
            }
        }
        else
        {
            btn_replay.gameObject.SetActive(false);
            btn_share.gameObject.SetActive(false);

            replay_status.cachedGameObject.SetActive(true);
        }

        rang_icon.spriteName = User.rank_sprite_by_rating_and_premium(item.Rating, item.premium_active);
        rang_icon.scale_reliative_height(40);

        // Runs last, so the revenged label and the revenge button end with the visibility refresh
        // sets, after the setup_button calls above.
        refresh();
    }

    void on_revenge()
    {
        // With no units to attack, all dialogs close, an error shows and the barracks are
        // highlighted.
        if (!Config.scene.check_user_attack_units())
        {
            Config.gui_manager.close_all_dialogs();

            Config.gui_manager.spawn_error_text(LanguageManager.get_key(@"error_no_units_to_attack"));

            Config.field.highlight_barraks();

            return;
        }

        // A zero clan id means no clan, so the same-clan block applies only to users who are in a
        // clan.
        if (Config.app_user.clan_id != 0 && _attack.AttackerClanId == Config.app_user.clan_id)
        {
            Config.gui_manager.close_all_dialogs();
            Config.gui_manager.spawn_error_text(LanguageManager.get_key(@"error_cant_attack_user_same_clan"));
            return;
        }

        // With a shield active, the current dialog is hidden and a confirmation opens; OK starts
        // the attack. Cancel shows the hidden dialog again, because that delegate is bound to it
        // before the alert opens.
        if (Config.app_user.shield_time > 0)
        {

            Config.gui_manager.get_current_dialog().hide();

            var attack_dlg_data = new System.Collections.Hashtable();

            attack_dlg_data.Add(@"title", LanguageManager.get_key(@"shield_down_dialog_title"));
            attack_dlg_data.Add(@"text", LanguageManager.get_key(@"shield_down_dialog_text"));
            attack_dlg_data.Add(@"on_ok", (SimpleDelegate)attack);
            attack_dlg_data.Add(@"on_cancel", (SimpleDelegate)Config.gui_manager.get_current_dialog().show);
            attack_dlg_data.Add(@"ok_label", LanguageManager.get_key(@"shield_down_dialog_ok"));
            attack_dlg_data.Add(@"cancel_label", LanguageManager.get_key(@"shield_down_dialog_cancel"));

            GenericBaseDialog<AlertDialog>.show_dialog(attack_dlg_data);

        }
        else
        {
            attack();
        }
    }

    /// <summary>
    /// Runs the same unit check as on_revenge, then opens a confirmation whose OK starts a training
    /// attack. No cancel handler is passed.
    /// </summary>
    void on_training_revenge()
    {
        if (!Config.scene.check_user_attack_units())
        {
            Config.gui_manager.close_all_dialogs();

            Config.gui_manager.spawn_error_text(LanguageManager.get_key(@"error_no_units_to_attack"));

            Config.field.highlight_barraks();

            return;
        }

        System.Collections.Hashtable data = new System.Collections.Hashtable();

        data.Add(@"title", LanguageManager.get_key(@"start_training_dialog_title"));
        data.Add(@"text", LanguageManager.get_key(@"start_training_dialog_text"));
        data.Add(@"on_ok", (SimpleDelegate)training_attack);
        data.Add(@"ok_label", LanguageManager.get_key(@"start_training_dialog_ok"));
        data.Add(@"cancel_label", LanguageManager.get_key(@"start_training_dialog_cancel"));

        GenericBaseDialog<AlertDialog>.show_dialog(data);
    }

    void attack()
    {
        // Clears the attack units panel inventory before asking AttackManager to revenge this log
        // entry by its DbId.
        Config.gui_manager.attack_units_panel.clear_inventory();

        MonoSingleton<AttackManager>.Instance.revenge_user(_attack.DbId);
    }

    void training_attack()
    {
        Config.gui_manager.close_all_dialogs();

        MonoSingleton<AttackManager>.Instance.train_attack(_attack.AttackerNetworkId);
    }

    void on_replay()
    {
        Config.gui_manager.close_all_dialogs();
        MonoSingleton<ReplayManager>.Instance.load_replay(_attack);
    }

    void on_share_replay()
    {
        if (Config.app_user.has_clan)
        {
            // Marks the log as shared, then queues share_replay with its DbId, posts it to chat
            // and hides the button; users without a clan get a red failure notice instead.
            _attack.IsShared = true;
            Config.request_queue.add_queued_command(@"share_replay", new System.Collections.Hashtable() { { @"log_id", _attack.DbId } }, (SimpleDelegate)null, (CommandDelegate)null);
            MonoSingleton<ChatManager>.Instance.share_replay(_attack);
            btn_share.gameObject.SetActive(false);
            Config.gui_manager.spawn_notice_text(LanguageManager.get_key(@"replay_share_success"), new UnityEngine.Color(1f, 1f, 1f));
        }
        else
        {
            Config.gui_manager.spawn_notice_text(LanguageManager.get_key(@"replay_share_fail"), new UnityEngine.Color(1f, 0f, 0f));
        }
    }

    void on_show_popup()
    {
        // A User carrying only the attacker's network id and clan id is passed to the popup.
        User u = new User();
        u.user_id = _attack.AttackerNetworkId;
        u.clan_id = _attack.AttackerClanId;

        UserPopup.show_at(transform, u, on_user_action);
    }

    void on_user_action(string cmd)
    {
        // Only the view_user command closes all dialogs; any other command is ignored.
        if (cmd == "view_user")
        {
            Config.gui_manager.close_all_dialogs();
        }
    }

    /// <summary>
    /// Star i, counted from 0, is active when stars_count &gt; i: 2 gives active, active, passive,
    /// while 0 or less gives three passive stars. Needs at least three sprites in stars.
    /// </summary>
    private void stars_setup(int stars_count)
    {
        if (stars_count <= 0)
            stars[0].spriteName = @"star_small_pasive";
        else
            stars[0].spriteName = @"star_small_active";

        if (stars_count <= 1)
            stars[1].spriteName = @"star_small_pasive";
        else
            stars[1].spriteName = @"star_small_active";

        if (stars_count <= 2)
            stars[2].spriteName = @"star_small_pasive";
        else
            stars[2].spriteName = @"star_small_active";

        stars[0].MakePixelPerfect();
        stars[1].MakePixelPerfect();
        stars[2].MakePixelPerfect();
    }
}
