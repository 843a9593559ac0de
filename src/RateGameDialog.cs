/*
 * Asks the player to rate the game. check_and_show opens the dialog at most once per run, and only
 * when no tutorial is active and the cooldown stored in SettingsManager has passed. The player
 * also needs more than three PvP battles and the rate flag must be unset. load_url queues a server
 * command for that flag and sets it locally, so later checks fail. It then closes the dialog and
 * opens the app URL.
 */
using System.Collections;
using UnityEngine;

public class RateGameDialog : GenericBaseDialog<RateGameDialog>{
    public UIButtonMessage close_btn;
    public UIButtonMessage rate_now_btn;
    public UIButtonMessage rate_later_btn;
    
    public UILabel title;
    public UILabel text_like_game;
    public UILabel text_desc;
    public UILabel text_rate_later;
    public UILabel text_rate_now;
    
    /// <summary>
    /// Static, so the flag holds for the whole process, across every instance of the dialog.
    /// </summary>
    private static bool _was_showed = false;

    public static string get_prefab_path() {
        return "Dialogs/RateGameDialog";
    }

    public override void Start() {
        setup_button(close_btn, "close");
    }

    public override void init_dialog(Hashtable param) {
        setup_button(rate_now_btn, "load_url", LanguageManager.get_key("label_rate_game_now"), "text");
        setup_button(rate_later_btn, "close", LanguageManager.get_key("label_rate_game_later"), "text");
      
        title.text = LanguageManager.get_key("label_rate_game_title");
        text_like_game.text = LanguageManager.get_key("label_like_game");
        text_desc.text = LanguageManager.get_key("label_rate_game_desc");
        text_rate_now.text = LanguageManager.get_key("label_rate_now");
        text_rate_later.text = LanguageManager.get_key("label_rate_later");
    }

    void load_url() {
        Config.request_queue.add_queued_command("update_tutorial_flag", new Hashtable(){
            {"tutorial_flag", "rate_game_flag"}
        });
        // Setting the bit locally makes check_and_show fail at once, without waiting for the
        // queued command.
        Config.app_user.tutorial_flag |= SharedConfig.rate_game_flag;
        close();
        
        Application.OpenURL(SharedConfig.app_url);
    }

    public override bool IsFullScreen { get { return true; } }
    
    public static void check_and_show() {
        if(!_was_showed && !TutorialManager.tutorial_active &&
            SettingsManager.next_rate_dialog_time < Config.scene.server_time &&
            Config.app_user.pvp_battles_number > 3 &&
            (Config.app_user.tutorial_flag & SharedConfig.rate_game_flag) == 0){
            _was_showed = true;
            // don't show this dialog next 48 hours
            SettingsManager.next_rate_dialog_time = Config.scene.server_time + 48 * 60 * 60;
            show_dialog(null);
        }
    }
}
