/*
 * Clan hall building that runs the call-for-help cycle on the player's own base and, when
 * Config.is_player_user() is false, can release donated clan troops as units. Help requests go out
 * as queued "pick" commands and gold speed-ups as "finish_produce" commands. Their process_local_
 * handlers either update end_time in the building json or skip the request. Each tick refreshes
 * the help button text and the clan icon. Deployment starts when spawn_units zeroes the timer,
 * after which process_move places one donated unit every 0.125 seconds until its copied list is
 * empty.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ClanHallBuildingBase : BuildingBase
{
    private ClanIcon _icon;
    private List<DonateData> _deploy_data;
    // padding in tile
    private static float DEPLOY_PADDING = 0.5f / Config.CELL_SIZE;
    /// <summary>
    /// float.MaxValue keeps process_move idle; the next spawn happens once the timer is below
    /// Time.time.
    /// </summary>
    private float _deploy_timer = float.MaxValue;

    //---------------
    // Public methods
    //---------------

    public void spawn_units()
    {
        _deploy_timer = 0;
    }

    public override void on_prefab_loaded()
    {
        base.on_prefab_loaded();
        _icon = prefab.GetComponentInChildren<ClanIcon>();
        update_clan_icon();
    }

    public override void on_init()
    {
        base.on_init();
        if (!Config.is_player_user())
        {
            if (Config.current_user.has_clan)
            {
                // The donate list is copied, so removing deployed entries does not change the clan
                // user's own list.
                _deploy_data = new List<DonateData>(Config.current_user.ClanUser.donate_data);
                if (_deploy_data.Count > 0)
                {
                    // The AI is attached only when there are troops to release.
                    _ai = new ClanHallBuildingAI(this);
                }
            }
            _deploy_timer = float.MaxValue;
        }
    }

    protected override void process_move()
    {
        if (_deploy_timer < Time.time)
        {
            if (_deploy_data.Count > 0)
            {
                DonateData data = _deploy_data[0];
                Baseclass unitclass = DataListBase<ObjectsList, Baseclass>.get_by_id(data.item_id);
                
                UnitBase unit = unitclass.get_new_instance() as UnitBase;
                unit.player = 1;

                float unit_x, unit_y;
                // aligning to one of sides randomly
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    // A random edge is picked: either one of the two horizontal edges with a
                    // random x, or one of the two vertical edges with a random y, each inset by
                    // DEPLOY_PADDING. E.g. height 3 and padding 0.25 gives unit_y of _y+0.25 or
                    // _y+2.75.
                    unit_y = _y + DEPLOY_PADDING + (height - DEPLOY_PADDING * 2) * UnityEngine.Random.Range(0, 2);
                    unit_x = _x + UnityEngine.Random.Range(0f + DEPLOY_PADDING, width - DEPLOY_PADDING);
                }
                else
                {
                    unit_y = _y + UnityEngine.Random.Range(0f + DEPLOY_PADDING, height - DEPLOY_PADDING);
                    unit_x = _x + DEPLOY_PADDING + (width - DEPLOY_PADDING * 2) * UnityEngine.Random.Range(0, 2);
                }
                unit.set_position(unit_x, unit_y);
                // The unit is deployed at the level carried in DonateData, which was already
                // capped to the upgrade's max level.
                Config.field.deploy_unit(unit, data.level);

                _deploy_data.RemoveAt(0);
            }
            else
            {
                // Once the list is empty the timer is parked again, and the return skips the 0.125
                // second reschedule below.
                _deploy_timer = float.MaxValue;
                return;
            }
            _deploy_timer = Time.time + 0.125f;
        }
    }

    protected override void tick()
    {
        base.tick();
        update_btn_text();
        update_clan_icon();
    }

    private void update_clan_icon()
    {     
        if (_icon != null)
        {
            if (Config.current_user.has_clan)
            {
                _icon.sprite.alpha = 1;
                // The icon comes from cached clan info when present, otherwise from the icon
                // stored on the clan user; without a clan the sprite is made transparent instead
                // of removed.
                if (ClanInfoManager.contains(Config.current_user.clan_id))
                {
                    ClanInfoBase clan_info = ClanInfoManager.get_clan_info(Config.current_user.clan_id);
                    _icon.icon = clan_info.Clan.Icon;
                }
                else
                {
                    _icon.icon = Config.current_user.ClanUser.clan_icon;
                }
            }
            else
            {
                _icon.sprite.alpha = 0;
            }
        }
    }
  
    private void update_btn_text()
    {
        if (!is_upgrading &&  _current_menu)
        {
            if (_current_menu.call_help_btn.gameObject.activeSelf)
            {
                // The help button is removed once the user has no clan or donated troops fill the
                // hall; e.g. capacity 20 with 20 used leaves 0 free.
                if (!Config.app_user.has_clan || base_class.capacity - Config.app_user.ClanUser.current_capacity <= 0)
                {
                    _current_menu.remove_call_help_button();
                }
            }
            
            UILabel header = _current_menu.call_help_btn.transform.Find("title").GetComponent<UILabel>();
            UILabel text = _current_menu.call_help_btn.transform.Find("text").GetComponent<UILabel>();
            // While a help cooldown runs, the button shows a waiting header and the remaining
            // time; otherwise it shows the plain call-help text.
            if (calced_end_time > 0)
            {
                header.text = LanguageManager.get_key("object_menu_btn_call_help_waiting");
                text.text = StringHelper.seconds_to_time(calced_end_time);
            }
            else
            {
                header.text = string.Empty;
                text.text = LanguageManager.get_key("object_menu_btn_call_help");
            }
        }
    }

    public override void on_select(BaseTool tool)
    {
        base.on_select(tool);

        // Any earlier range circle is destroyed first, so selecting again does not stack
        // highlights.
        if (_range_highlight) 
        {
            GameObject.DestroyImmediate(_range_highlight);
        }

        // Only ranges larger than one cell get a circle, scaled on x and z to the diameter, which
        // is twice the range.
        if (attributes.range.value > Config.CELL_SIZE)
        {
            _range_highlight = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/object_radius");
            _range_highlight.transform.parent = this.transform;
            _range_highlight.transform.localPosition = Vector3.zero;
            _range_highlight.transform.localScale = new Vector3(attributes.range.value * 2, 1, attributes.range.value * 2);
            _range_highlight.renderer.sharedMaterial.color = Color.green;
        }
    }

    public override void on_deselect(BaseTool tool)
    {
        base.on_deselect(tool);
        if (_range_highlight)
        {
            GameObject.DestroyImmediate(_range_highlight);
        }
    }

    public override bool can_upgrade()
    {
        // Upgrading needs input to be 0 and a non-empty produce entry on the class.
        return input == 0 && !string.IsNullOrEmpty(base_class.produce);
    }

    public override bool execute_tool()
    {
        base.execute_tool();
        // A new help button needs more than 1 free slot; e.g. capacity 20 with 18 used qualifies,
        // but 19 used does not.
        if (!is_upgrading && Config.app_user.has_clan && base_class.capacity - Config.app_user.ClanUser.current_capacity > 1)
        {
            _current_menu.add_call_help_button();
        }

        _current_menu.add_clan_button();
        update_btn_text();
        return true;
    }

    public override void show_window(object param = null)
    {
        ClanDialog.show_dialog();
    }

    public override Hashtable process_local_pick(Hashtable json, RequestData request_data)
    {
        Hashtable building = to_json_data();

        // A new help request is accepted only when no cooldown remains. It sets end_time to server
        // time plus the class's _restart_time and posts the help message to clan chat.
        if (calced_end_time <= 0)
        {
            building["end_time"] = Config.scene.server_time + base_class.get_param<int>("_restart_time");
            ChatManager.Instance.call_clan_help(Config.app_user.ClanUser.current_capacity, base_class.capacity, SettingsManager.clan_help_msg);
        }
        else
        {
            request_data.skip();
            return null;
        }

        return building;
    }

    public override Hashtable process_local_finish_produce(Hashtable json, RequestData request_data)
    {
        Hashtable building = to_json_data();

        // A speed-up is accepted only during a cooldown and only if the user can afford the quoted
        // gold. The gold is deducted in the json, end_time is set to now, and the help input
        // dialog opens so a new request can follow.
        if (calced_end_time > 0)
        {
            int cost = (int)request_data.data["gold"];

            if (cost > (int)Config.app_user.gold)
            {
                NoGoldDialog.show_dialog();
                request_data.skip();
                return null;
            }

            RtsHash.add_user_gold(json, -cost);

            building["end_time"] = Config.scene.server_time;

            ClanHelpInputDialog.show_dialog(new Hashtable
            {
                { "callback", new SimpleDelegate(on_help_confirm)}
            });
        }
        else
        {
            request_data.skip();
            return null;
        }

        return building;
    }

    public void call_help()
    {
        // With no cooldown, the input dialog leads to a "pick" command; during a cooldown, the
        // speed-up dialog quotes gold for the remaining seconds and confirms through callback.
        if (calced_end_time <= 0)
        {
            ClanHelpInputDialog.show_dialog(new Hashtable
            {
                { "callback", new SimpleDelegate(on_help_confirm)}
            });
        }
        else
        {
            SpeedUpClanHelp.show_dialog(new Hashtable
            {
                { "description", LanguageManager.get_key("clan_hall_speedup_help_text")},
                { "title", LanguageManager.get_key("clan_hall_speedup_help_title")},
                { "gold", CostsManager.get_gold_for_seconds(calced_end_time)},
                { "callback", new SimpleDelegate(callback)},
                { "icon", base_class.shop_icon}
            });
        }
    }

    void on_help_confirm()
    {
        Config.request_queue.add_queued_command("pick", new Hashtable
        {
            {"object_id", id}
        });
    }

    void callback()
    {
        // The cooldown is checked again because it can end while the dialog is open.
        if (calced_end_time <= 0)
        {
            return;
        }

        // The gold price is recomputed when confirmed, not taken from the quote shown in the
        // dialog.
        Config.request_queue.add_queued_command("finish_produce", new Hashtable
                                                {
                                                    {"object_id", id},
                                                    {"gold", CostsManager.get_gold_for_seconds(calced_end_time)}
                                                });
    }

    public override void show_info_window()
    {
        if (!Config.is_player_user())
        {
            base.show_info_window();
            return;
        }
        
        var parameters = new Hashtable
        {
            {"baseclass", base_class},
        };
        
        ClanHallInfoDialog.show_dialog(parameters);
    }

    protected override void play_select_sound()
    {
        SoundManager.Instance.play("select_military_building", object_transform.position);
    }
}
