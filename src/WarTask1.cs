/*
 * Scripted first-attack tutorial. prepare hides most GUI panels; only the resources panel stays,
 * with its buy_resource2 and buy_essence colliders disabled. start leads into open_doors, which
 * moves the camera and, on desktop, asks for fullscreen. Hint dialogs then chain through their
 * on_close callbacks into on_attack. on_attack spawns two bomber drop ships and listens on the
 * global dispatcher. bomber_away starts a TaskTimer that deploys units from fixed position tables,
 * and war_end shows closing hints, the last of which returns home. The step is reported complete
 * only when the load screen opens for the player's own user.
 */
using UnityEngine;
using System.Collections;

public class WarTask1: TutorialTask {
    /// <summary>
    /// Created in start_deploy and destroyed in end_task.
    /// </summary>
    private TaskTimer timer;
    /// <summary>
    /// Count of units already dropped per kind. Each count is also the index into its position
    /// table and ends its drop method's subscription once it reaches the table length.
    /// </summary>
    private int _damastors_dropped;
    private int _tanks_dropped;
    private int _bfrs_dropped;
    /// <summary>
    /// Twenty coordinate pairs passed in order to set_world_position by drop_damastor; some entries
    /// repeat.
    /// </summary>
    Vector2[] _damastor_positions = new Vector2[20] {
        new Vector2(182,66),new Vector2(193,89),new Vector2(121,185),new Vector2(49, 153),new Vector2(48, 71),
        new Vector2(182,182),new Vector2(94,63),new Vector2(141,56),new Vector2(59,166),new Vector2(48,69),
        new Vector2(182,66),new Vector2(192,144),new Vector2(200, 109),new Vector2(154, 186),new Vector2(72, 56),
        new Vector2(182,66),new Vector2(79,187),new Vector2(38, 120),new Vector2(119, 191),new Vector2(158, 61)
    };

    /// <summary>
    /// Ten coordinate pairs read in order by drop_tank.
    /// </summary>
    Vector2[] _tank_positions = new Vector2[10] {
        new Vector2(78,59),new Vector2(88,187),new Vector2(194,81),new Vector2(36, 122),new Vector2(184,163),
        new Vector2(38,161),new Vector2(121,54),new Vector2(199,83),new Vector2(200, 135),new Vector2(32,88)
    };

    /// <summary>
    /// Eight pairs read by drop_bfr, arranged in pairs mirrored about (120,120), the point
    /// on_attack moves the camera to.
    /// </summary>
    Vector2[] _bfr_positions = new Vector2[8] {
        new Vector2(140, 80), new Vector2(100, 160),new Vector2(100, 80),new Vector2(140, 160),
        new Vector2(80, 100), new Vector2(160, 140), new Vector2(80, 140), new Vector2(160, 100)
    };

    public WarTask1() { }

    public override void prepare() {
        Config.gui_manager.attack_player_panel.gameObject.SetActive(false);
        Config.gui_manager.attack_units_panel.gameObject.SetActive(false);
        Config.gui_manager.attack_bottom_panel.gameObject.SetActive(false);
        Config.gui_manager.attack_top_panel.gameObject.SetActive(false);
        Config.gui_manager.bottom_right_panel.gameObject.SetActive(false);
        Config.gui_manager.player_panel.gameObject.SetActive(false);
        Config.gui_manager.shop_panel.gameObject.SetActive(false);
        Config.gui_manager.top_panel.gameObject.SetActive(false);
        Config.gui_manager.chat_panel.gameObject.SetActive(false);
        Config.gui_manager.quest_panel.gameObject.SetActive(false);
        Config.gui_manager.resources_panel.gameObject.SetActive(true);
        Config.gui_manager.resources_panel.buy_resource2.collider.enabled = false;
        Config.gui_manager.resources_panel.buy_essence.collider.enabled = false;

        // On mobile the whole screen panel is hidden; on desktop only the fullscreen button is
        // hidden, through TutorialManager.
        if( Config.is_mobile ){
            Config.gui_manager.screen_panel.gameObject.SetActive(false);
        }else {
            TutorialManager.show_fullscreen_button(false);
        }
    }
    
    public override void start() {

        // When Config.is_dev is set, a skip button is wired to on_skip_tutorials and its click
        // event to on_skip_WarTask1; on_user_changed later removes that listener.
        if( Config.is_dev ) {
            Config.gui_manager.resources_panel.setup_button( Config.gui_manager.resources_panel.skip_tutorials_bt, "on_skip_tutorials");
            Config.gui_manager.resources_panel.skip_tutorials_bt.gameObject.SetActive( true );
            Config.scene.global_dispatcher.addEventListener( "bt_skip_tutorials_clicked", on_skip_WarTask1 );
        }
        open_doors();
    }

    void open_doors(){
        // Cleared so that, on the mobile path, hide_current_dialog in fullscree_notify has no
        // earlier hint to close.
        current_dialog = null;
        Config.field_camera.instatn_move( new Vector3( 120, 0.5f, 171 ) );
        Config.field.lock_field();
        Config.field.lock_cam();
        // On desktop the camera jumps to z 171 and open_doors_message then animates it toward z
        // 85. On mobile it jumps straight to z 111 and goes directly to the first story hint.
        if( !Config.is_mobile )
            open_doors_message();
        else {
            Config.field_camera.instatn_move( new Vector3( 120, 0.5f, 111 ) );
            fullscree_notify( null );
        }
    }

    void open_doors_message() {
        Config.field_camera.animate_move( new Vector3( 120, 0.5f, 85 ), 10 );
        current_dialog = NotifyDialog.show_dialog( new Hashtable() { 
            {"text", LanguageManager.get_key("tutorial_war_task1_text_fullscreen")},
            {"animate", false},
            {"man", true},
            {"no_lock", true},
            {"voice",  "dialogs/{0}/tutorial_{0}:tutorial_war_task1_text_fullscreen_{0}"},
            {"side", UIAnchor.Side.Bottom}
        } );
        Config.gui_manager.screen_panel.setup_button( Config.gui_manager.screen_panel.fullscreen_btn, "on_tutorial_fullscreen" );
        var fullscreen_btn = Config.gui_manager.screen_panel.fullscreen_btn.gameObject;
        TutorialArraowManager.show_arrow_for( fullscreen_btn, -40, 0, 0 );
        TutorialManager.highlight_object( fullscreen_btn, new Rect( 0, 0, 600, 350 ) );
        // Added before the dispatch below, so that dispatch can reach fullscree_notify as well as
        // a real button click.
        Config.scene.global_dispatcher.addEventListener( "fullscreen_bt_clicked", fullscree_notify );
        Config.scene.global_dispatcher.dispatchEvent( new SimpleEvent( "fullscreen_bt_clicked" ) );
    }

    /// <summary>
    /// The mobile path calls this with a null event, so e is never read.
    /// </summary>
    void fullscree_notify( SimpleEvent e ) {
        hide_current_dialog();
        TutorialArraowManager.hide_arrow();
        // The listener was only added on the desktop path, so it is only removed there.
        if( !Config.is_mobile )
            Config.scene.global_dispatcher.removeEventListener( "fullscreen_bt_clicked", fullscree_notify );
        TutorialManager.hide_hightlight();
        // Closing this hint calls second_notify, which leads into the attack.
        current_dialog = NotifyDialog.show_dialog( new Hashtable() { 
            {"text", LanguageManager.get_key("tutorial_war_task1_text1")},
            {"on_close", new SimpleDelegate(second_notify)},
            {"animate", true},
            {"voice",  "dialogs/{0}/tutorial_{0}:f_tutorial_war_task1_text1_{0}"},
            {"side", UIAnchor.Side.Bottom}
        });
    }

    void second_notify() {
        if( !Config.is_mobile ) {
            TutorialManager.show_fullscreen_button(true);
            TutorialManager.toggle_screen_panel(false);
        }
        // Log, tournament and daily quest controls stay hidden for the rest of the tutorial
        // battle.
        Config.gui_manager.bottom_right_panel.btn_log.gameObject.SetActive( false );
        Config.gui_manager.bottom_right_panel.btn_tournament.gameObject.SetActive( false );
        Config.gui_manager.bottom_right_panel.label_tournament.gameObject.SetActive( false );
        Config.gui_manager.bottom_right_panel.btn_daily_quests.gameObject.SetActive( false );
        Config.gui_manager.bottom_right_panel.gameObject.SetActive( true );
        on_attack();
    }

    void on_attack() {
        Config.current_user.attack_time = int.MaxValue;
        TutorialArraowManager.hide_arrow();
        TutorialManager.hide_hightlight();
        hide_current_dialog();

        Config.field_camera.animate_move( new Vector3(120, 0.6f, 120 ), 30 );
        Config.gui_manager.bottom_right_panel.gameObject.SetActive( false );

        // Two drop ships are spawned at height 50, at z 105 and z 140. obj is reassigned, so only
        // the second ship gets the 0.5 s launch_delay.
        GameObject obj = ResourcesManager.GetInstatinatedPrefab( "Prefubs/Units/Human/bomber_drop_ship" );
        obj.transform.position = new Vector3( 0, 50, 105 );
        obj = ResourcesManager.GetInstatinatedPrefab( "Prefubs/Units/Human/bomber_drop_ship" );
        obj.transform.position = new Vector3(0, 50, 140);

        var dropship = obj.GetComponent<BomberDropship>();
        dropship.launch_delay = 0.5f;
        // Both listeners are removed by their own handlers or by on_skip_WarTask1.
        Config.scene.global_dispatcher.addEventListener( "bomber_away", start_deploy );
        Config.scene.global_dispatcher.addEventListener( "war_end", on_war_end );
        StatisticsManager.track_tutorial_step( "Step 4 (first_attack_start)" );
    }

    void start_deploy( SimpleEvent e ) {
        // Removed first, so any later bomber_away event does not create a second timer.
        Config.scene.global_dispatcher.removeEventListener( "bomber_away", start_deploy );
        GameObject obj = new GameObject();
        obj.name = "WarTask1Timer";
        this.timer = obj.AddComponent<TaskTimer>();
        // drop_bfr then runs every quarter second until all eight gunners are placed.
        timer.on_quater_second += drop_bfr;
    }
  
    /// <summary>
    /// Deploys one HumanDamastor for player 0 at the next table point. After the 20th drop it
    /// leaves the quarter tick and puts drop_tank on the half-second tick.
    /// </summary>
    void drop_damastor() {
        UnitBase unit = ObjectBase.class_baseclass_from_name( "HumanDamastor" ).get_new_instance() as UnitBase;
        unit.player = 0;
        unit.set_world_position( _damastor_positions[_damastors_dropped].x, _damastor_positions[_damastors_dropped].y  );
        Config.field.deploy_unit( unit, -1 );
        _damastors_dropped++;
        if( _damastors_dropped >= 20 ) {
            timer.on_quater_second -= drop_damastor;
            timer.on_half_second += drop_tank;
        }
    }

    /// <summary>
    /// Same pattern for ten HumanTank units; after the tenth, drop_bfr is attached to the
    /// whole-second tick.
    /// </summary>
    void drop_tank() {
        UnitBase unit = ObjectBase.class_baseclass_from_name( "HumanTank" ).get_new_instance() as UnitBase;
        unit.player = 0;
        unit.set_world_position( _tank_positions[_tanks_dropped].x, _tank_positions[_tanks_dropped].y );
        Config.field.deploy_unit( unit, -1 );
        _tanks_dropped++;
        if( _tanks_dropped >= 10 ) {
            timer.on_half_second -= drop_tank;
            timer.on_full_second += drop_bfr;
        }
    }

    /// <summary>
    /// Places one HumanGunner through tutorial_deploy_unit rather than deploy_unit. For example,
    /// with _bfrs_dropped at 7 it uses the eighth point, the count reaches 8, and the quarter-tick
    /// subscription ends.
    /// </summary>
    void drop_bfr() {
        UnitBase unit = ObjectBase.class_baseclass_from_name( "HumanGunner" ).get_new_instance() as UnitBase;
        unit.player = 0;
        unit.set_world_position( _bfr_positions[_bfrs_dropped].x, _bfr_positions[_bfrs_dropped].y );
        Config.field.tutorial_deploy_unit( unit, -1 );
        _bfrs_dropped++;
        if( _bfrs_dropped >= 8 ) {
            timer.on_quater_second -= drop_bfr;
        }
    }

    void on_war_end( SimpleEvent e ) {
        StatisticsManager.track_tutorial_step ("Step 5 (first_attack_finish)");
        // Removed on entry, so a later war_end does not reopen the closing hints.
        Config.scene.global_dispatcher.removeEventListener( "war_end", on_war_end );
        current_dialog = NotifyDialog.show_dialog( new Hashtable() { 
            {"text", LanguageManager.get_key("tutorial_war_task1_text4")},
            {"on_close", new SimpleDelegate(last_notify)},
            {"animate", true},
            {"man", true},
            {"voice",  "dialogs/{0}/tutorial_{0}:tutorial_war_task1_text4_{0}"},
            {"side", UIAnchor.Side.Bottom}
        } );
    }

    void last_notify() {
        // Closes the previous hint before showing the last one; closing that last hint runs
        // end_task.
        hide_current_dialog();
        current_dialog = NotifyDialog.show_dialog( new Hashtable() { 
            {"text", LanguageManager.get_key("tutorial_war_task1_text5")},
            {"on_close", new SimpleDelegate(end_task)},
            {"animate", true},
            {"voice",  "dialogs/{0}/tutorial_{0}:f_tutorial_war_task1_text5_{0}"},
            {"side", UIAnchor.Side.Bottom}
        } );
    }

    void end_task() {
        hide_current_dialog();
        StatisticsManager.track_tutorial_step("Step 6 (base_init)");
        Config.gui_manager.resources_panel.gameObject.SetActive( false );
        if( !Config.is_mobile ) {
            TutorialManager.show_fullscreen_button(true);
            TutorialManager.toggle_screen_panel(false);
        }
        // Destroying the timer's GameObject stops any drop ticks still subscribed.
        Object.Destroy( this.timer.gameObject );
        Config.field_camera.instatn_move( new Vector3( 120, 0.5f, 120 ) );
        Config.field.unlock_cam();
        Config.scene.return_home();
        // Completion waits for on_user_changed, which runs when the load screen starts opening
        // after return_home.
        Config.scene.load_screen.on_open_start += on_user_changed;
        
        TutorialManager.sound_played = false;
    }

    void on_user_changed() {
        // It may run for several load-screen openings; it stays subscribed until one occurs while
        // the player's own user is active.
        if( Config.is_player_user() ) {
            TutorialManager.task_complete( this );
            Config.scene.load_screen.on_open_start -= on_user_changed;
        }
        if( Config.is_dev ) {
            Config.scene.global_dispatcher.removeEventListener( "bt_skip_tutorials_clicked", this.on_skip_WarTask1 );
        }
    }

    void on_skip_WarTask1( SimpleEvent e ) {
        Config.scene.global_dispatcher.removeEventListener( "bomber_away", start_deploy );
        Config.scene.global_dispatcher.removeEventListener( "war_end", on_war_end );
        // The timer exists only after bomber_away has fired, hence the null check when skipping
        // earlier.
        if( timer != null ) {
            timer.on_quater_second -= drop_damastor;
        }
        hide_current_dialog();
    }
}
