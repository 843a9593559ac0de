/*
 * Drives a full-screen settings dialog that toggles sound, music, damage text, camera, language,
 * graphics quality and social integrations, and opens the name-change, restore, FAQ, support and
 * developer screens. Start binds each button to a handler method by name, caches the social API as
 * a mobile network, then calls update_buttons for localized texts and on/off states and refresh
 * for integration buttons. Every toggle handler changes a manager's global state and then repaints
 * through update_buttons or refresh, so labels always show the current value. Integration controls
 * are hidden while the field is in attacking mode or a tutorial is active.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class SettingsDialog : GenericBaseDialog<SettingsDialog>
{
    public UILabel m_audio;
    public UILabel m_music;
    public UILabel m_lang;
    public UILabel m_fb;
    public UILabel m_network;
    public UILabel m_dmg;
    public UILabel m_cam;
    public UILabel m_title;
    public UILabel m_settings_menu_help;
    public UILabel m_graph_quality;
    public UILabel m_change_name;
    public UILabel m_ok_network;
    public UILabel m_restore;

    public UIButtonMessage m_b_audio;
    public UIButtonMessage m_b_music;
    public UIButtonMessage m_b_lang;
    public UIButtonMessage m_b_fb;

    public UIButtonMessage m_b_acheiv_gc;
    public UIButtonMessage m_b_acheiv_gp;
    public UIButtonMessage m_b_acheiv_agc; 
    public UIButtonMessage m_b_dmg;
    public UIButtonMessage m_b_cam;
    public UIButtonMessage m_b_graph_quality;
    public UIButtonMessage m_b_change_name;
    public UIButtonMessage m_b_ok_integration;
    public UIButtonMessage m_b_restore;
    public UIButtonMessage m_b_dev;
    public UIButtonMessage m_b_editor;

    /// <summary>
    /// Null when the social API is not a MobileNetwork; refresh and init_mob_acheivments check it
    /// and stop with a warning in that case.
    /// </summary>
    private socialapi.MobileNetwork network;
    private bool should_restart;
    public UIButtonMessage m_FAQ;
    public UIButtonMessage m_support;
    public UIButtonMessage close_btn;

    /// <summary>
    /// The mobile and web builds load different prefabs, so the two layouts can carry different
    /// optional widgets; that is why several labels and buttons are null-checked below.
    /// </summary>
    public new static string get_prefab_path()
    {
        if (Config.is_mobile)
        {
            return "Dialogs/SettingsDialogMobile";
        }

        return "Dialogs/SettingsDialogWeb";
    }

    public void on_audio()
    {
        SoundManager.Instance.mute_sound();
        update_buttons();
    }

    public void on_music()
    {
        SoundManager.Instance.mute_music();
        update_buttons();
    }

    /// <summary>
    /// Switches to the next language, then update_buttons re-reads every localized key and refresh
    /// redraws the integration texts, so the whole dialog shows the new language at once.
    /// </summary>
    public void lang()
    {
        LanguageManager.next_lang();

        ChatManager.Instance.update_lang();
        update_buttons();
        refresh();
    }

    public void color()
    {
        ColorPickDialogMobile.show_dialog();
    }

    private void fb()
    {
        Singleton<IntegrationManager>.Instance.toggle_integration("fb");
    }

    public void dmg()
    {
        SettingsManager.show_damage_float_text = !SettingsManager.show_damage_float_text;

        update_buttons();
    }

    public void cam()
    {
        Config.camera_manager.next_cam();

        update_buttons();
    }



    /// <summary>
    /// Rewrites every label from the current language and paints each toggle button from the live
    /// setting. For example, with Config.sound_muted false the audio button gets the "text_on" text
    /// and a blue sprite. Fields tested with if are optional in some prefabs; the others are used
    /// directly.
    /// </summary>
    public void update_buttons()
    {
        if (m_lang)
        {
            m_lang.text = LanguageManager.get_key("settings_menu_lang");

            // The language row is shown only when more than one language is available, since
            // cycling through a single language would change nothing.
            var visible = SharedConfig.avaliable_language.Count() > 1;

            m_lang.cachedGameObject.SetActive(visible);
            m_b_lang.gameObject.SetActive(visible);
        }

        m_music.text = LanguageManager.get_key("settings_menu_music");
        m_title.text = LanguageManager.get_key("settings_menu_title");
        m_audio.text = LanguageManager.get_key("settings_menu_audio");
        m_cam.text = LanguageManager.get_key("settings_menu_cam");
        
        m_dmg.text = LanguageManager.get_key("settings_menu_dmg");
        if (m_fb)
        {
            m_fb.text = LanguageManager.get_key("settings_menu_fb");
        }
        
        m_graph_quality.text = LanguageManager.get_key("settings_graphics_label");
        m_change_name.text = LanguageManager.get_key("change_nickname");
        if (m_ok_network)
        {
            this.m_ok_network.text = LanguageManager.get_key("odnoklassniki");
        }

        if (m_restore)
        {
            m_restore.text = LanguageManager.get_key("account_restore_label");
        }

        m_settings_menu_help.text = LanguageManager.get_key("settings_menu_additional_texts");

        update_button(m_b_audio, !Config.sound_muted ? LanguageManager.get_key("text_on") : LanguageManager.get_key("text_off"), !Config.sound_muted);
        update_button(m_b_music, !Config.music_muted ? LanguageManager.get_key("text_on") : LanguageManager.get_key("text_off"), !Config.music_muted);

        update_button(m_b_dmg, SettingsManager.show_damage_float_text ? LanguageManager.get_key("text_on") : LanguageManager.get_key("text_off"), SettingsManager.show_damage_float_text);
        // The camera and graphics buttons get no state argument, so they always keep the blue
        // sprite and only show the current name.
        update_button(m_b_cam, Config.camera_manager.current_cam_name);


        if (m_b_lang)
        {
            update_button(m_b_lang, LanguageManager.get_key("language"));
        }

        setup_button(m_FAQ, "FAQ", LanguageManager.get_key("settings_menu_faq"), "text");
        setup_button(m_support, "support", LanguageManager.get_key("settings_menu_help"), "text");

        if (m_b_restore)
        {
            setup_button(m_b_restore, "on_restore", LanguageManager.get_key("account_restore_button_label"), "text");
        }

        update_button(m_b_graph_quality, QualityManager.get_current_quality_name());
    }

    void on_restore() {
        RestoreAccountDialog.show_dialog();
    }

    /// <summary>
    /// Looks up the first UILabel and UISprite under the button and paints the sprite blue when
    /// state is true and red when it is false; either part is skipped if the button has none.
    /// </summary>
    public void update_button(UIButtonMessage btn, string text, bool state=true)
    {
        UILabel label = btn.GetComponentInChildren<UILabel>();
        UISprite sprite = btn.GetComponentInChildren<UISprite>();

        if (sprite != null)
        {
            if (state)
            {
                sprite.spriteName = "button_hud_blue";
            }
            else
            {
                sprite.spriteName = "button_hud_red";
            }
        }

        if (label != null)
        {
            label.text = text;
        }
    }

    /// <summary>
    /// The order matters: network is read before refresh, which depends on it, and all handlers are
    /// bound before update_buttons and refresh paint the texts. The second argument of setup_button
    /// matches the name of a handler method in this class.
    /// </summary>
    public override void Start()
    {
        base.Start();
        network = socialapi.DORDAVIOSocApi.api as socialapi.MobileNetwork;

        setup_button(close_btn, "reset");
        setup_button(m_b_cam, "cam");
        
        if(m_b_fb)
        {
            setup_button(m_b_fb, "fb");
            m_b_fb.gameObject.SetActive(!disable_integraions);
            m_fb.cachedGameObject.SetActive(!disable_integraions);
        }

        // All three achievement buttons are bound to the same handler, which toggles whichever
        // network HardConfig.sync_network names.
        if(m_b_acheiv_gc || m_b_acheiv_gp)
        {
            setup_button(m_b_acheiv_gc, "init_mob_acheivments");
            setup_button(m_b_acheiv_gp, "init_mob_acheivments");
            setup_button(m_b_acheiv_agc, "init_mob_acheivments");
        }

        if (m_network)
        {
            m_network.cachedGameObject.SetActive(!disable_integraions);
        }
        
        if(m_b_lang)
            setup_button(m_b_lang, "lang");

        setup_button(m_b_audio, "on_audio");        
        setup_button(m_b_music, "on_music");
        setup_button(m_b_dmg, "dmg");
        setup_button(m_b_graph_quality, "g_quality");
        setup_button(m_b_change_name, "on_change_name");

        update_buttons();

        setup_button(m_b_dev, "on_dev");
        if (m_b_editor)
        {
            setup_button(m_b_editor, "on_editor");
        }
        // Developer and editor buttons appear only when Config.is_dev is set.
        m_b_dev.gameObject.SetActive(Config.is_dev);
        if (m_b_editor)
        {
            m_b_editor.gameObject.SetActive(Config.is_dev);
        }

        refresh();        
    }

    void on_dev()
    {
        DevDialog.show_dialog();
    }

    void on_editor()
    {
        EditorManager.Instance.enabled_edtior();
        close();
    }

    public void FAQ()
    {
        socialapi.DORDAVIOSocApi.go_faq();
        disable_faq_and_support();        
    }
    
    public void support()
    {
        socialapi.DORDAVIOSocApi.submit_to_support();
        disable_faq_and_support();        
    }
    
    void disable_faq_and_support()
    {
        StartCoroutine(disable_faq_and_support_coroutine());        
    }
    
    /// <summary>
    /// Disables the FAQ and support buttons for 3 seconds after one of them is used, so repeated
    /// taps do not open the page or support form again while the first request is going.
    /// </summary>
    IEnumerator disable_faq_and_support_coroutine() {
        m_FAQ.enabled = false;
        m_support.enabled = false;
        yield return new WaitForSeconds(3);
        m_FAQ.enabled = true;
        m_support.enabled = true;
    }
    
    void show_restart_dialog()
    {
        Hashtable data = new Hashtable();
        data.Add("title", LanguageManager.get_key("restart_dialog_title"));
        data.Add("text", LanguageManager.get_key("restart_dialog_text"));
        data.Add("on_ok", new SimpleDelegate(Config.scene.restart_game));
        GenericBaseDialog<AlertDialog>.show_dialog(data);
    }

    /// <summary>
    /// Saves first, offers a restart alert if should_restart is set, and only then closes the
    /// dialog.
    /// </summary>
    public void close()
    {
        save();        

        if (should_restart)
        {
            show_restart_dialog();
        }

        base.close();        
    }
    
    /// <summary>
    /// Maps a sync network id to a switch index; built on first use and shared by all instances.
    /// </summary>
    private static Dictionary<string, int> nc;
    
    /// <summary>
    /// Picks the achievement button for the configured sync network: "gc" gives the Game Center
    /// button, "gpg" gives the Google Play button and "agc" gives the third one. A null or unknown
    /// id falls back to the Google Play button.
    /// </summary>
    UIButtonMessage getMainSyncButton()
    {
        var network = HardConfig.sync_network;
        if(network != null)
        {
            if(nc == null)
                nc = new Dictionary<string, int>(3) { {"gc", 0}, {"gpg", 1}, {"agc", 2} };
            
            int value;
            if(nc.TryGetValue(network, out value))
                switch(value)
                {
                case 0:
                    return m_b_acheiv_gc;
                case 1:
                    return m_b_acheiv_gp;
                case 2:
                    return m_b_acheiv_agc;
                }
        }
        return m_b_acheiv_gp;
    }

    /// <summary>
    /// On mobile, without a mobile network API it logs a warning and returns before the change-name
    /// button visibility is updated. Otherwise it shows the main sync button unless integrations
    /// are disabled and writes the main integration's display name. It also colours the Facebook
    /// button by whether that integration is fully set up.
    /// </summary>
    public override void refresh()
    {
        base.refresh();

        if (Config.is_mobile)
        {
            if (network == null)
            {
                Debug.LogWarning("Api is not mobile!");
                return;
            }
            bool is_integrated = false;

            is_integrated = Singleton<IntegrationManager>.Instance.is_full_integrated(HardConfig.sync_network);

            UIButtonMessage syncButton = getMainSyncButton();
            
            syncButton.gameObject.SetActive(!disable_integraions);
            // For "gpg" the sync button keeps its prefab text and colour; only the other networks
            // get the on/off label and colour.
            if(HardConfig.sync_network != "gpg")
            {
                string button_txt = !is_integrated ?
                        LanguageManager.get_key("settiong_menu_integration_off") : LanguageManager.get_key("settiong_menu_integration_on");
                update_button(syncButton, button_txt, is_integrated);
            }

            m_network.text = Singleton<IntegrationManager>.Instance.main_integration.display_name;            

            is_integrated = Singleton<IntegrationManager>.Instance.is_full_integrated("fb");
            update_button(
                        m_b_fb,
                        !is_integrated ? LanguageManager.get_key("settiong_menu_integration_off") : LanguageManager.get_key("settiong_menu_integration_on"),
                        is_integrated
                        );
        }


        m_b_change_name.gameObject.SetActive(Config.app_user.can_change_name);
    }

    public void init_mob_acheivments()
    {
        if (network == null)
        {
            Debug.LogWarning("Api is not mobile!");
            return;
        }
 
        Singleton<IntegrationManager>.Instance.toggle_integration(HardConfig.sync_network);
    }

    private void on_google_account_change(SimpleEvent ev)
    {
        refresh();
    }

    public void quality_selected(string item)
    {
        QualityManager.set_quality(item);
    }

    /// <summary>
    /// The close button is bound to this name, so closing by button also saves and may show the
    /// restart alert.
    /// </summary>
    public void reset()
    {
        close();
    }

    public void save()
    {
    }


    public override bool IsFullScreen
    {
        get { return true; }
    }

    /// <summary>
    /// Cycles to the next quality level, then update_buttons shows its name on the button.
    /// </summary>
    public void g_quality() 
    {
        QualityManager.set_next_quality();
        update_buttons();
    }

    void on_change_name() {
        // The check is repeated here because refresh may not have hidden the button, for example
        // when it returned early on mobile.
        if (Config.app_user.can_change_name)
        {
            var temp = new Hashtable();
            temp.Add("show_warning", "true");
            ChangeNameDialog.show_dialog(temp);
        }
    }

    void on_ok_toggle()
    {
        Singleton<IntegrationManager>.Instance.toggle_integration("od");
        refresh();
    }

    /// <summary>
    /// True while the field is in attacking mode or a tutorial runs; it hides the Facebook, network
    /// and sync controls.
    /// </summary>
    bool disable_integraions
    {
        get
        {
            return Config.@field.mode_attacking() || TutorialManager.tutorial_active;
        }
    }

}
