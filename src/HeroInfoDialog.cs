/*
 * Shows one hero class in an info dialog, either an owned hero (stats, experience, power-up,
 * level-up cost) or a hero not yet bought (buy price). init_dialog reads the param table and fills
 * the fixed parameter rows. It then calls refresh, builds the preview model, and creates one skill
 * cell per entry of the class's "_skills" table, keeping them in skill_cells. refresh recomputes
 * bars, title and buttons from the hero's state and runs again after the power-up dialog closes.
 * It ends by re-initialising the skill cells by index. Button handlers queue server commands on
 * Config.request_queue.
 */
using System;
using System.Collections;

using Holoville.HOTween;
using UnityEngine;

public class HeroInfoDialog : GenericInfoDialog<HeroInfoDialog>
{
    public UIButtonMessage btn_AncientPower;
    public UILabel m_accept_levelup_label;

    public HeroItem hero;

    public UISprite level_up_glow;

    bool isAvailable;

    SkillCellItem[] skill_cells;

    public SimpleDelegate on_lvl_up_clicked;

    private int _current_level;
    private int _current_powerup;
    private float current_damage;
    private float current_defence;
    private float current_health;

    private Baseclass scroll;

    private bool canPowerUp = true;

    public static string get_prefab_path()
    {
        return "Dialogs/HeroInfoDialog";
    }

    /// <summary>
    /// Starts an endlessly looping yoyo tween that fades level_up_glow's colour to alpha 0.2 and
    /// back over one second per leg.
    /// </summary>
    public override void Start()
    {
        base.Start();
        TweenParms parms = new TweenParms();
        var color = level_up_glow.color;
        color.a = 0.2f;
        parms.NewProp("color", color);
        parms.Loops(Int32.MaxValue, LoopType.Yoyo);
        HOTween.To(level_up_glow, 1, parms);
    }

    public override void init_dialog(Hashtable param)
    {
        baseclass = param["baseclass"] as Baseclass;

        // "available" must be present as a boxed bool, or the unboxing cast throws.
        isAvailable = (bool)param["available"];

        if (param.ContainsKey("heroitem"))
            hero = param["heroitem"] as HeroItem;

        // With no hero, level 1 and power-up 0 are assumed, so skill cells and stats use level
        // index 0.
        _current_level = hero != null ? hero.Level : 1;
        _current_powerup = hero != null ? hero.PowerUp : 0;
        
        if (param.ContainsKey("can_power_up"))
        {
            canPowerUp = (bool)param["can_power_up"];
        }

        // The first "_priorities" entry indexes SharedConfig.priorities, and -1 maps to "any". The
        // result becomes the suffix of the localisation key for the primary-target row.
        int[] priorities = baseclass.get_param<int[]>("_priorities");
        string _priority = priorities[0] != -1 ? SharedConfig.priorities[priorities[0]] : "any";

        setup_param(pararm1, LanguageManager.get_key("unit_info_dialog_primary_target"), LanguageManager.get_key("unit_info_dialog_primary_target_" + _priority));
        setup_param(pararm2, LanguageManager.get_key("unit_info_dialog_speed"), baseclass.speed.ToString());
        setup_param(pararm3, LanguageManager.get_key("unit_info_dialog_attack_rate"), baseclass.attack_rate.ToString());
        setup_param(pararm4, LanguageManager.get_key("unit_info_dialog_attack_range"), baseclass.range.ToString());
        setup_param(pararm5, LanguageManager.get_key("unit_info_dialog_attack_type"), baseclass.attack_aoe > 0 ? LanguageManager.get_key("unit_info_dialog_attack_type_aoe") : LanguageManager.get_key("unit_info_dialog_attack_type_single"));


        pararm7.gameObject.SetActive(false);

        // On the first call skill_cells is still null, so the refresh_skill_cells call at the end
        // of refresh returns early. The cells are initialised by the loop below instead.
        refresh();

        setup_preview_model();

        Hashtable skills = baseclass.get_param<Hashtable>("_skills");
        // A class without "_skills" returns here, which also skips attaching the on_active/on_hide
        // handlers that show and hide the preview model.
        if (skills == null) return;

        var count = skills.Count;

        skill_cells = new SkillCellItem[count];

        if (count == 4)
        {
            skills_list.transform.localPosition += new Vector3(-51, 0, 0);
        }

        int cellCounter = 0;
        GameObject item = ResourcesManager.GetPrefab("UIItems/SkillCell") as GameObject;
        foreach (DictionaryEntry entry in skills)
        {
            string skillName = entry.Key.ToString();
            Baseclass skill_class = DataListBase<SkillsList, Baseclass>.get_by_name(skillName);

            SkillBase skill = skill_class.get_new_class_instance() as SkillBase;

            GameObject _item = NGUITools.AddChild(skills_list.gameObject, item);
            // Each value is the power-up count that unlocks the skill. For example, a value of 2
            // with a current power-up of 1 passes true (locked). Without a hero the comparison is
            // against 0, so any skill needing a power-up shows locked here.
            int requiredPowerUp = (int)entry.Value;
            _item.name = requiredPowerUp.ToString();

            SkillCellItem skillCell = _item.GetComponent<SkillCellItem>();

            if (_current_powerup < requiredPowerUp)
            {
                skillCell.init(skill, _unit_object, _current_level - 1, true, baseclass);
            }
            else
            {
                skillCell.init(skill, _unit_object, _current_level - 1, false, baseclass);
            }
            skill_cells[cellCounter++] = skillCell;
        }

        skills_list.Reposition();

        // The 3D preview model is shown and hidden together with the dialog.
        on_active += delegate(BaseDialog dlg)
        {
            _unit_object.gameObject.SetActive(true);
        };

        on_hide += delegate(BaseDialog dlg)
        {
            _unit_object.gameObject.SetActive(false);
        };

    }

    /// <summary>
    /// Invoked by name through setup_button. It queues "upgrade_hero" only for an existing hero
    /// whose CanUpgrade is set, then notifies on_lvl_up_clicked.
    /// </summary>
    void on_upgrade_hero()
    {
        if (hero == null) return;

        if (!hero.CanUpgrade) return;

        Config.request_queue.add_queued_command("upgrade_hero", new Hashtable {{"hero_id", hero.HeroId}});

        if (on_lvl_up_clicked != null)
            on_lvl_up_clicked();
    }

    /// <summary>
    /// Queues creation of the hero class under a random name from the "hero_names" localisation
    /// list, then closes all dialogs.
    /// </summary>
    void on_buy_hero()
    {
        Config.request_queue.add_queued_command("create_hero", new Hashtable { { "hero_id", baseclass.class_id }, { "name", LanguageManager.get_rand_by_key("hero_names") } });

        close_all();
    }

    /// <summary>
    /// Wired to buy_btn only when Config.is_dev is set and the hero is below max level.
    /// </summary>
    void force_lvl_up()
    {
        Config.request_queue.add_queued_command("lvlup_hero", new Hashtable { { "hero_id", baseclass.class_id } });
    }

    override public void refresh()
    {
        base.refresh();
		
        // ind_cur is the zero-based level index. ind_next is clamped below to max_level, the last
        // index of "_levels". With five entries, max_level is 4, and a level-5 hero gets ind_cur 4
        // and ind_next 4.
        int ind_cur = hero != null ? hero.Level - 1 : 0;

        int ind_next = ind_cur + 1;

        _current_powerup = hero != null ? hero.PowerUp : 0;

        int max_level = baseclass.get_param<int[]>("_levels").Length - 1;

        if (hero != null)
        {
            setup_param(pararm6, LanguageManager.get_key("hero_dialog_powerup_currentpower"), hero.PowerUp.ToString());
        }
        else
        {
            pararm6.gameObject.SetActive(false);
        }

        ind_next = Mathf.Min(ind_next, max_level);

        int[] exp_levels = baseclass.get_param<int[]>("_levels");
        if (hero != null)
        {
            // The bar shows experience within the current level, capped at the gap to the next
            // one. With _levels {0,100,250}, level 2 and Exp 180, this gives current 100, next
            // 250, diff 150 and a bar at 80. At max level the diff is 0 and the bar is hidden.
            var current_exp = exp_levels[ind_cur];
            var next_exp = exp_levels[ind_next];

            var exp_diff = next_exp - current_exp;

            int exp_cur = Mathf.Min(hero.Exp - current_exp, exp_diff);

            if (exp_diff != 0)
            {
                cost_bars.init(false, LanguageManager.get_key("unit_info_dialog_exp"), exp_cur, 1.0f, 0, exp_diff, " / " + exp_diff, "icon_hero_exp");
            }
            else
            {
                cost_bars.cachedGameObject.SetActive(false);
            }
        }
        else
        {
            // Without a hero the bar spans the first two thresholds, so "_levels" needs at least
            // two entries.
            cost_bars.init(false, LanguageManager.get_key("unit_info_dialog_exp"), exp_levels[0], 1.0f, exp_levels[0], exp_levels[1], "icon_hero_exp");
        }

        current_damage = baseclass.get_total_damage(ind_cur);
        current_defence = baseclass.get_total_armor(ind_cur);
        current_health = baseclass.get_total_hitpoints(ind_cur);
        
        // The power-up bonus is a fraction looked up by the current power-up count and rounded
        // against current damage and health. That one amount is added to the current, next and max
        // values alike, and defence gets no bonus. For example, damage 120 with bonus 0.1 adds 12.
        float powerBonus = SharedConfig.hero_powerup_attribute_bonus[_current_powerup];
        float powerBonusDamage = Mathf.Round(current_damage * powerBonus);
        float powerBonusHealth = Mathf.Round(current_health * powerBonus);

        // The bars preview the next level only while the hero can be upgraded.
        bool _is_upgrade = hero != null && hero.CanUpgrade;

        attack_bars.init(_is_upgrade, LanguageManager.get_key("unit_info_dialog_attack"), current_damage + powerBonusDamage, baseclass.get_total_damage(ind_next) + powerBonusDamage, 0, baseclass.get_total_damage(max_level) + powerBonusDamage, "", baseclass.get_param<string>("_attack_icon"));
        def_bars.init(_is_upgrade, LanguageManager.get_key("unit_info_dialog_deffence"), current_defence, baseclass.get_total_armor(ind_next), 0, baseclass.get_total_armor(max_level), "", "icon_defence");
        health_bars.init(_is_upgrade, LanguageManager.get_key("unit_info_dialog_hitpoints"), current_health + powerBonusHealth, baseclass.get_total_hitpoints(ind_next) + powerBonusHealth, 0, baseclass.get_total_hitpoints(max_level) + powerBonusHealth, "", "icon_hp");


        if (hero != null && canPowerUp)
        {
            setup_button(btn_AncientPower, "on_ancient_power",
                         LanguageManager.get_key("hero_dialog_powerup"), "text");

            if (hero.CanUpgrade)
            {
                title.text = LanguageManager.get_key("hero_dialog_levelup_title", hero.HeroName, (hero.Level + 1).ToString());
                title.color = Color.red;
                UpgradeBaseclass updata_data = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(hero.BaseClass.upgrade_id);
                // The upgrade cost comes from the upgrade data under "create_" + (Level - 1). Cost
                // entries are negative, hence the negations. An "hq_level" of -5 against a user HQ
                // level of 4 hides the buy button and makes the label ask for level 5.
                var cost = Config.reward_manager.get_drop("create_" + (hero.Level - 1), updata_data.costs, 1.0f);
                bool hq_level_not_enough = false;
                if (cost.ContainsKey("hq_level") && -(int)cost["hq_level"] > Config.app_user.hq_level)
                {
                    hq_level_not_enough = true;
                }
                if (!hq_level_not_enough)
                {
                    setup_button(buy_btn, "on_upgrade_hero", StringHelper.format_cost(-(int)cost["money"], " "), "text");
                }
                else
                {
                    buy_btn.gameObject.SetActive(false);
                }

                m_accept_levelup_label.text = hq_level_not_enough ? LanguageManager.get_key("hero_dialog_levelup_accept_no_hq_level", -(int)cost["hq_level"]) : LanguageManager.get_key("hero_dialog_levelup_accept");
            }
            else
            {
                title.text = hero.HeroName + " " + hero.Level + " " + LanguageManager.get_key("level");
                title.color = Color.white;
                // When no upgrade is pending, development builds get a forced level-up button
                // below max level, and other builds hide the button.
                if (Config.is_dev && !hero.is_max_level())
                {
                    setup_button(buy_btn, "force_lvl_up",  "Levelup", "text");
                } else
                {
                    buy_btn.gameObject.SetActive(false);
                }

                m_accept_levelup_label.text = string.Empty;
            }
        }
        else
        {
            // Reached when there is no hero or power-ups are disabled. The title is the class
            // name, and the buy button appears only if the class was passed as available, priced
            // from its "create" drop.
            title.text = baseclass.name;
            btn_AncientPower.gameObject.SetActive(false);

            if (isAvailable)
            {
                var cost = Config.reward_manager.get_drop("create", baseclass.costs, 1.0f);
                setup_button(buy_btn, "on_buy_hero", (-(int)cost["money"]).ToString(), "text");
            }
            else
            {
                buy_btn.gameObject.SetActive(false);
            }
        }

        // The preview is repositioned and set to idle only while the dialog object is active.
        if (_unit_object != null && gameObject.activeSelf)
        {
            SetupUnitObjectPosition();
            _unit_object.animation.Play("idle");
        }

        refresh_skill_cells();

    }

    /// <summary>
    /// Opens the power-up dialog for this hero using the "AncientHeroScroll" item class. The
    /// preview is hidden meanwhile, and the callback shows it again and reruns refresh so the new
    /// power-up count is reflected.
    /// </summary>
    private void on_ancient_power()
    {
        scroll = ObjectBase.class_baseclass_from_name("AncientHeroScroll");

        _unit_object.gameObject.SetActive(false);
        Hashtable param = new Hashtable();
        param.Add("item_id", scroll.class_id);
        param.Add("hero", hero);
        param.Add("callback", new SimpleDelegate(() => {	_unit_object.gameObject.SetActive(true);
															refresh();
						}));
        HeroActivatePowerupDialog.show_dialog(param);
    }

    /// <summary>
    /// Cells are matched to "_skills" entries by position. This relies on the table enumerating in
    /// the same order as when init_dialog built skill_cells.
    /// </summary>
    private void refresh_skill_cells()
    {
        Hashtable skills = baseclass.get_param<Hashtable>("_skills");
        if (skills == null || skill_cells == null) return;

        int cellCounter = 0;

        foreach (DictionaryEntry entry in skills)
        {
            string skillName = entry.Key.ToString();
            Baseclass skill_class = DataListBase<SkillsList, Baseclass>.get_by_name(skillName);

            SkillBase skill = skill_class.get_new_class_instance() as SkillBase;

            int requiredPowerUp = (int)entry.Value;

            SkillCellItem skillCell = skill_cells[cellCounter++];

            skill.set_fake_attributes(baseclass, _current_level - 1);
            // Unlike the initial build, skills show unlocked whenever there is no hero.
            if (hero != null && _current_powerup < requiredPowerUp)
            {
                skillCell.init(skill, _unit_object, _current_level - 1, true, baseclass);
            }
            else
            {
                skillCell.init(skill, _unit_object, _current_level - 1, false, baseclass);
            }

        }
    }
}
