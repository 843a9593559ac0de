/*
 * Shows a hero's current and next power-up level with attack and hitpoint values, counts the
 * power-up scrolls the player holds, and on accept queues a "powerup_hero" request. init_dialog
 * reads the hero from the parameters, builds a rotating 3D preview model and fills the labels
 * through update_info, while refresh enables the accept button only when scrolls exist. After a
 * request is queued, Update fills a progress bar, and once the request callback has set
 * _cmd_completed, show_activation_result compares the hero's state with a snapshot taken at accept
 * to choose the success or failure animation.
 */
using System;
using UnityEngine;
using System.Collections;

using Random = UnityEngine.Random;

public class HeroActivatePowerupDialog : GenericBaseDialog<HeroActivatePowerupDialog>
{
    public UILabel  title;
    public UILabel  tip;

    public UILabel  currentPower;
    public UILabel  nextPower;
    public UILabel  item_count;
    public UILabel  item_text;
    public Transform cur_param1;
    public Transform cur_param2;
    public Transform next_param1;
    public Transform next_param2;

    public InfoProgressItem  m_powerupProgress;

    public IconInstaller[] relic_icons;

    public UIButtonMessage  btn_close;
    public UIButtonMessage  btn_accept;
    public UIButtonMessage  btn_back;

    public UILabel result;
    public UISlider progress;

    public UnitInfoScroll  scroller;

    private Transform   _unit_object;
    private Rotator     _unit_rotator;
    /// <summary>
    /// Progress of the waiting bar from 0 to 1, advanced in Update while animate_unit is set.
    /// </summary>
    private float       fill = 0;
    private HeroItem    user_hero;
    private SimpleDelegate  callback;
    private int item_id;
    /// <summary>
    /// Becomes 1 when the parameters contain a "force" key, whatever its value, and is sent with
    /// every request from on_accept.
    /// </summary>
    private int force;
    private bool animate_unit = false;
    private UnitAnimation anim;
    /// <summary>
    /// Base damage and hitpoints are computed once in init_dialog, and update_info adds the
    /// power-up bonus to these stored values on every call.
    /// </summary>
    private float current_damage;
    private float current_hitpoints;
    /// <summary>
    /// Snapshot taken in on_accept so that show_activation_result can tell whether the request
    /// changed the hero.
    /// </summary>
    private int _last_powerup_level;
    /// <summary>
    /// Set by the powerup_hero callback and cleared after the result is shown.
    /// </summary>
    private bool _cmd_completed = false;

    new public static string  get_prefab_path()     { return "Dialogs/HeroActivatePowerupDialog"; }

    public override void     init_dialog(Hashtable param)
    {
        user_hero = param["hero"] as HeroItem;
        callback = (param.ContainsKey("callback")) ? param["callback"] as SimpleDelegate : null;

        title.text = LanguageManager.get_key("hero_dialog_powerup_title");
        tip.text = LanguageManager.get_key("hero_dialog_powerup_tip");

        current_damage = user_hero.BaseClass.get_total_damage( user_hero.Level - 1);
        current_hitpoints = user_hero.BaseClass.get_total_hitpoints( user_hero.Level - 1);

        setup_button(btn_back, "close_dialog");
        setup_button(btn_close, "close_dialog_all");
        setup_button(btn_accept, "on_accept", LanguageManager.get_key("quest_dialog_start"), "text");

        // Must run before the on_active and on_hide handlers below, which use _unit_object and
        // anim.
        setup_preview_model();

        force = (param.ContainsKey("force")) ? 1 : 0;
        // A missing or non-int "item_id" makes this unboxing cast throw.
        item_id = (int)param["item_id"];

        update_info();

        base.on_active += new OnActiveDelegate(on_active_callback);
        // Hides the preview model while the dialog is hidden, and on_active_callback shows it
        // again.
        base.on_hide += (BaseDialog dlg) => { _unit_object.gameObject.SetActive(false); return;};

        result.gameObject.SetActive(false);
        progress.value = fill;
        progress.gameObject.SetActive(false);
        result.gameObject.SetActive(false);
        animate_unit = false;

        // Every relic icon gets the same AncientHeroScroll shop icon.
        foreach (IconInstaller icon in relic_icons)
        {
            icon.reliativeWidth  = 212;
            icon.depth = 4;
            icon.SetupIcon(ObjectBase.class_baseclass_from_name("AncientHeroScroll").shop_icon, Config.gui_manager.icons_atlas);
        }

    }

    private void on_active_callback(BaseDialog dlg)
    {
        _unit_object.gameObject.SetActive(true);
        this.anim.play_idle();
    }


    public override void     refresh()
    {
        base.refresh();
        int scrollsCount= ItemsManager.get_scroll_count_by_type(ItemsManager.ScrollType.hero_powerup);
        if (scrollsCount == 0 )
        {
            disable_button(this.btn_accept, "bg");
        }
        else
        {
            enable_button(btn_accept, "bg");
        }
    }


    public void     update_info()
    {
        // next_level_items_count is recomputed from the reward manager on each read, and a result
        // of 0 hides the progress bar.
        if (next_level_items_count > 0)
        {
            m_powerupProgress.gameObject.SetActive(true);
            m_powerupProgress.init(false, LanguageManager.get_key("unit_info_dialog_upg_level"),
                                    (float)user_hero.UpgradesSpent,
                                    0.0f,
                                    0.0f,
                                    (float)next_level_items_count, " / " + next_level_items_count, "icon_hero_exp_upgrade");
        }
        else
        {
            m_powerupProgress.gameObject.SetActive(false);
        }
        // items count
        int scrollsCount= ItemsManager.get_scroll_count_by_type(ItemsManager.ScrollType.hero_powerup);
        item_count.text = "x" + scrollsCount;

        // The highest level is the last index of the bonus table, and next_level is clamped to it,
        // so with 6 entries a hero at level 5 shows 5 as the next level too.
        int max_level = SharedConfig.hero_powerup_attribute_bonus.Length-1;
        int cur_level = user_hero.PowerUp;
        int next_level = Mathf.Min(cur_level+1, max_level);

        currentPower.text = LanguageManager.get_key("hero_dialog_powerup_power", cur_level.ToString());
        nextPower.text = LanguageManager.get_key("hero_dialog_powerup_power", next_level.ToString());

        float cur_multiplier = SharedConfig.hero_powerup_attribute_bonus[cur_level];
        float next_multiplier = SharedConfig.hero_powerup_attribute_bonus[next_level];

        // The bonus is rounded before it is added, so damage 100 at multiplier 0.15 gives a bonus
        // of 15 and a shown value of 115.
        float cur_damage_bonus = Mathf.Round(current_damage * cur_multiplier);
        float cur_hp_bonus = Mathf.Round(current_hitpoints * cur_multiplier);

        setup_param(cur_param1, LanguageManager.get_key("unit_info_dialog_attack"), current_damage + cur_damage_bonus, 0);
        setup_param(cur_param2, LanguageManager.get_key("unit_info_dialog_hitpoints"), current_hitpoints + cur_hp_bonus, 0);

        // The next column shows the current total plus the gain, so with a next multiplier of 0.3
        // the 100 damage hero shows 115 +15, and at max level the gain is 0 and no suffix appears.
        setup_param(next_param1, LanguageManager.get_key("unit_info_dialog_attack"), current_damage + cur_damage_bonus, (cur_level==max_level)? 0 : current_damage*next_multiplier - cur_damage_bonus);
        setup_param(next_param2, LanguageManager.get_key("unit_info_dialog_hitpoints"), current_hitpoints + cur_hp_bonus,(cur_level==max_level)? 0 : current_hitpoints*next_multiplier - cur_hp_bonus);

        if (cur_level == max_level)
        {
            item_text.text = string.Empty;
            btn_accept.gameObject.SetActive(false);
            tip.text = LanguageManager.get_key("hero_dialog_powerup_tip_max");
        }
        else
        {
            // Scrolls still needed for the next level, the cost minus the upgrades already spent.
            item_text.text = LanguageManager.get_key("hero_dialog_powerup_item_text", next_level_items_count - user_hero.UpgradesSpent);
        }
    }

    private int next_level_items_count
    {
        get
        {
            // Costs come from the drop table keyed "create_" plus the current level, with amounts
            // stored as negatives, so an entry of -3 yields 3, and an empty table yields 0.
            Hashtable item_drop = Config.reward_manager.get_drop("create_" + user_hero.PowerUp, SharedConfig.hero_powerup_costs, 1);
            int needed = 0;
            foreach (DictionaryEntry entry in item_drop)
            {
                // Each entry overwrites needed, so the result comes from the last entry
                // enumerated.
                needed = -((int)entry.Value) ;
            }
            return needed;
        }
    }

    void setup_param(Transform param, string key, float value, float bonus)
    {
        UILabel label = param.Find("key").GetComponent<UILabel>();
        // Current-value rows show only the rounded value, and next-value rows add the bonus as
        // green text through the [00FF00] color tag when it is not zero.
        if (param == cur_param1 || param == cur_param2)
        {
            label.text = key + " " + Math.Round(value, 1).ToString();
        }
        else
        {
            label.text = key + " " + Math.Round(value, 1).ToString() + ((bonus == 0) ? string.Empty : " [00FF00]+" + Math.Round(bonus, 1).ToString());
        }
    }

    void on_accept()
    {
       // Checked again here because the button can still be clicked between refresh calls, and a
       // count of zero shows an alert instead of sending a request.
       int scrollsCount= ItemsManager.get_scroll_count_by_type(ItemsManager.ScrollType.hero_powerup);
        if (scrollsCount<1)
        {
            Hashtable table = new Hashtable();
            table.Add("title", LanguageManager.get_key("hero_dlg_powerup_noscroll_title"));
            table.Add("text", LanguageManager.get_key("hero_dlg_powerup_noscroll_text"));
            AlertDialog.show_dialog(table);
        }
        else
        {
            progress.gameObject.SetActive(true);
            result.gameObject.SetActive(false);
            btn_accept.gameObject.SetActive(false);
            // Saved before the request is queued so the comparison after completion sees the state
            // from before the power-up.
            _last_powerup_level = user_hero.PowerUp;
            m_lastUpgradesSpent = user_hero.UpgradesSpent;
            _cmd_completed = false;

            // defer request

            Config.request_queue.add_queued_command("powerup_hero", new Hashtable { { "item_id", item_id }, { "hero_id", user_hero.HeroId }, { "force", force } }, powerup_hero, null);

            // The accept button stays hidden until show_activation_result shows it again.
            anim.play_idle();
            animate_unit = true;
            progress.value = fill = 0;
        }
    }

    /// <summary>
    /// Queues the same request with force fixed at 1 and restarts the progress bar, leaving the
    /// labels, button and saved snapshot as they are.
    /// </summary>
    void    on_confirm()
    {
        Config.request_queue.add_queued_command("powerup_hero", new Hashtable { { "item_id", item_id }, { "hero_id", user_hero.HeroId }, { "force", 1 } }, powerup_hero, null);

        animate_unit = true;
        progress.value = fill = 0;
    }

    /// <summary>
    /// Request callback, which only raises the flag, so the result appears only after both the bar
    /// is full and the request has completed.
    /// </summary>
    void    powerup_hero()
    {
        _cmd_completed = true;
        return;
    }


    /// <summary>
    /// The callback runs after the dialog closes, for both the back and close buttons.
    /// </summary>
    private void    close_dialog()    {  close(); if (callback != null) callback();      }
    private void    close_dialog_all(){  close_all(); if (callback != null) callback();    }


    #region Timeline

    private void    Update()
    {
        if (animate_unit)
        {
            if (fill < 1)
            {
                // At 0.66 per second the bar fills in about 1.5 seconds, and if the request has
                // not finished by then Update keeps polling the flag.
                fill += Time.deltaTime * 0.66f;
                progress.value = fill;
            }
            else if (_cmd_completed)
            {
                show_activation_result();
            }
        }
    }

    private void    OnDestroy()
    {
        // remove_unit_object may already have destroyed the model on close, and the Unity null
        // check skips it then.
        if (_unit_object != null) Destroy(_unit_object.gameObject);
    }
    

    /// <summary>
    /// Waits one frame, then fades the overlay from black to light grey over one second and back to
    /// black over another before hiding it.
    /// </summary>
    private IEnumerator IAnimRoutAttack()
    {
        yield return null;
        overlay.cachedGameObject.SetActive(true);
        overlay.color = Color.black;
        Holoville.HOTween.HOTween.To(overlay, 1, "color", new Color(0.8f, 0.8f, 0.8f));
        yield return new WaitForSeconds(1);
        Holoville.HOTween.HOTween.To(overlay, 1, "color", Color.black);
        yield return new WaitForSeconds(1);
        overlay.cachedGameObject.SetActive(false);
    }

    private void    show_activation_result()
    {
        // Labels are refreshed first so they show the hero's state after the request.
        update_info();

        // Counts as success when the level rose or the spent upgrades changed, so a scroll that
        // only adds progress toward the next level also plays the success effects.
        if ((user_hero.PowerUp > _last_powerup_level) || (this.user_hero.UpgradesSpent != this.m_lastUpgradesSpent))
        {
            result.text = LanguageManager.get_key("hero_dialog_powerup_luck");
            result.color = Color.green;

            anim.play("attack1");
            anim.play_delayed("idle",1);

            MonoSingleton<SoundManager>.Instance.play("skill_smash", 0.35f);
            MonoSingleton<SoundManager>.Instance.play("level_up");

            StartCoroutine(IAnimRoutAttack());
            
        }
        else
        {
            result.text = LanguageManager.get_key("hero_dialog_powerup_unluck");
            result.color = Color.red;

            anim.play("die");
            anim.play_delayed("idle",0.9f);

            MonoSingleton<SoundManager>.Instance.play("death_human_hero");
           
        }
        progress.gameObject.SetActive(false);
        result.gameObject.SetActive(true);

        // The accept button comes back only when the hero is below the highest level.
        if (this.user_hero.PowerUp != SharedConfig.hero_powerup_attribute_bonus.Length-1)
        {
            btn_accept.gameObject.SetActive(true);
        }

        // Clearing both flags stops Update until the next request.
        _cmd_completed = false;
        animate_unit = false;
    }
    
    #endregion


    #region 3D object


    protected void      setup_preview_model()
    {

        // Scale and an optional override prefab path come from the hero class parameters, and an
        // empty path falls back to the class prefab.
        float bbscale = user_hero.BaseClass.get_param<float>("_preview_scale");
        string prefab_path = user_hero.BaseClass.get_param<string>("_preview_prefab_path");

        if (string.IsNullOrEmpty(prefab_path))
        {
            prefab_path = user_hero.BaseClass.prefab_path;
        }

        _unit_object = ResourcesManager.GetInstatinatedPrefab(prefab_path).transform;

        _unit_object.localScale = new Vector3(bbscale, bbscale, bbscale);
        _unit_object.rotation = Quaternion.Euler(0, 125, 0);

        anim = _unit_object.GetComponent<UnitAnimation>();
        anim.play_idle();

        _unit_rotator = _unit_object.gameObject.AddComponent<Rotator>();
        _unit_rotator.angle = new Vector3(0, 10, 0);

        Prefab PfComp = _unit_object.GetComponent<Prefab>();

        // With a Prefab component, material setup waits for its on_load callback, and otherwise it
        // runs right away.
        if (PfComp != null)
        {
            PfComp.on_load = () => MaterialsManager.set_materials_for_transform(_unit_object, 1);
        }
        else
        {
            MaterialsManager.set_materials_for_transform(_unit_object, 1);
        }

        Config.gui_3d_manager.set_cam_center_at(0, 0);
        // The model is placed at the scroller with an offset of -120 on the vertical axis.
        Config.gui_3d_manager.add_object_at(_unit_object, scroller.transform, new Vector2(0, -120.0f), UIAnchor.Side.Center);
        on_close += remove_unit_object;

        scroller.on_scroll += on_unit_scroll;
    }

    protected void      on_unit_scroll(float delta)
    {
        // Scroll movement is cut to a quarter before it is passed to the rotator as spin force.
        _unit_rotator.add_force(delta / 4);
    }

    protected void      remove_unit_object(BaseDialog dlg)
    {
        if (_unit_object)
        {
            Config.gui_3d_manager.remove_object(_unit_object);
            Destroy(_unit_object.gameObject);
        }
    }

    #endregion

    #region overlay

    public UITexture overlay;

    #endregion

    #region IgnoreBuildSystem

    public override bool IsFullScreen
    {
        get { return true; }
    }

    #endregion

    /// <summary>
    /// Hides the overlay in case the flash coroutine was still running when the dialog was
    /// disabled, since Unity stops coroutines on deactivation.
    /// </summary>
    void OnDisable()
    {
        overlay.gameObject.SetActive(false);
    }
    /// <summary>
    /// Spent upgrades saved at accept, compared in show_activation_result.
    /// </summary>
    int m_lastUpgradesSpent;
}
