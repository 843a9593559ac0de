/*
 * Holds global static settings and shared state: tuning constants for timing, field cells, camera
 * zoom and colours, together with manager references, the users and session values that other code
 * assigns. Two setters have side effects. time_scale clamps its value and writes it to Unity's
 * Time.timeScale. mode calls gui_manager.refresh_mode whenever the mode actually changes, so
 * gui_manager must be assigned before the first change. The helper predicates classify the current
 * mode into player, battle and loading states.
 */
using UnityEngine;

public class Config {
	public const float RECONECT_TIME = 10f;
	public const float QUEST_COMPLETE_MESSAGE_DURATION = 2.5f;

	public static Scene scene;
    public static RewardManager reward_manager;
    public static CameraController field_camera;
    public static GuiManager gui_manager;
    public static ObjectManager object_manager;
	public static SafeZoneManager safe_zone_manager;
	public static CameraManager camera_manager;
    public static WallManager wall_manager;
    public static BuildingShadowManager shadow_manager;
    public static BuildingSubstrateManager substrate_manager;
	public static Gui3DManager gui_3d_manager;
	public static BundlesManager bundles_manager;
	public static ImageLoadManager image_load_manager; 

	public static string IOS_URL_PARAM;
	
	/// <summary>
	/// app_user and current_user start as two separate User objects; is_dev reads only app_user.
	/// </summary>
	public static User app_user = new User();
	public static User current_user = new User();
	public static string DEFAULT_LANG = "en";
    public static int FIELD_LAYER = 8;
    public static int CELL_SIZE = 5;
    // indexes into SharedConfig.priorities
    public enum PRIORITIES { SQUAD = 4 }
    /// <summary>
    /// Computed once during static initialisation, so later changes to CELL_SIZE do not update it.
    /// The float cast avoids integer division: with 5 cells of size 5 per unit the result is 1.0,
    /// and with 2 cells it is 2.5 rather than 2.
    /// </summary>
    public static float UNIT_CELL_SIZE = (float)CELL_SIZE / HardConfig.field_unit_cells;
    public static float SENSETIVITY = 1f;
    public static float ARMOR_COEF = 0.06f;
    public static float AI_UPDATE_INTERVAL = 0.25f;
    public static float AI_HELP_INTERVAL = 1f;
    public static float SKILL_REUSE_INTERVAL = 0.5f;
    public static float EFFECT_UPDATE_INTERVAL = 0.5f;
    public static float TICK_UPDATE_INTERVAL = 0.5f;
    public static int MAX_EFFECTS = 5;
    public static int SIDE_ATTACKER = 1;
    public static int SIDE_DEFENDER = 2;
    public static float HIDE_HEALTHBAR_CLDWN = 2f;
    public static int[] PLAYER_LAYERS = new int[] {9, 10};
    public static Color[] PLAYER_COLORS = new Color[] {
    	new Color(116f/255, 197f/255, 1.0f),	// 0 player
    	new Color(1.0f, 80f/255, 80f/255, 1.0f) // 1 player
    };
	
    public static int MAX_PLAYER_NAME_CHARS = 12;
   	public static int MIN_PLAYER_NAME_CHARS = 3;

    public static int current_player = 0;
    public static float DIRECT_PATH_COEF = 1.6f;
    public static float WALLS_PATH_COEF = 2.0f;
    public static bool show_float_texts = false;
    
    /// <summary>
    /// Perspective zoom values are negative, and "max" is the most negative (-300 beyond -50).
    /// Orthographic values are positive and rise from 10 to 70.
    /// </summary>
    public static Vector3 CAMERA_HOLDER_DEFAULT_POSITION = new Vector3(160f, 10, 160f);
    public static Quaternion CAMERA_HOLDER_DEFAULT_ROTATION = Quaternion.Euler(50, 45f, 0);
    public static float CAMERA_MIN_ZOOM = -50f;
    public static float CAMERA_MIN_DEFAULT_ZOOM = -120f;
    public static float CAMERA_DEFAULT_ZOOM = -220f;
    public static float CAMERA_MAX_ZOOM = -300f;
	public static float CAMERA_ORT_MIN_ZOOM = 10;
	public static float CAMERA_ORT_MIN_DEFAULT_ZOOM = 30;
	public static float CAMERA_ORT_DEFAULT_ZOOM = 55;
	public static float CAMERA_ORT_MAX_ZOOM = 70;

	public static int FIELD_BLD_CLICK_THRESHOLD = 1;
	public static float BUY_UNIT_DELAY_MIN = 0.1f;
	public static float BUY_UNIT_DELAY_MAX = 0.35f;

	/// <summary>
	/// These bounds are used by the time_scale setter.
	/// </summary>
	public static readonly float MIN_TIME_SCALE = 0.0f;
	public static readonly float MAX_TIME_SCALE = 2.0f;

	public static float DMG_SHOW_INTERVAL = 1f;
	public static float BATTLE_BACKUP_INTERVAL = 10f;
    
    static float _time_scale = 1.0f;
	
	public static float MOBILE_CAMERA_ZOOM_SPEED {
		get { return 0.01f; }
	}
	
	public static float MOBILE_ORT_CAMERA_ZOOM_SPEED {
		get { return 40.0f; }
	}
			
	
	public static float time_scale { 
		get { return _time_scale; }
		set {
			
			// Setting 5 stores 2, and setting -1 stores 0, which stops scaled time in Unity.
			_time_scale = Mathf.Clamp(value, MIN_TIME_SCALE, MAX_TIME_SCALE);
			Time.timeScale = _time_scale;
		}
    }
	
	public static Field field {
		get { 
			return Field.instance;
		}
	}
	
	public static RequestQueue request_queue {
		get { return RequestQueue.instance; }
	}
	
	public static bool install = false;
	public static bool quiting = false;
	public static string session_id = string.Empty; 
	public static string viewer_id = string.Empty;
	
	public static float MUSIC_VOLUME = 0.1f;
	public static float SOUND_VOLUME = 0.5f;
	
	public static bool sound_muted = false;
	public static bool music_muted = false;
	
	/// <summary>
	/// MODE_RETURNING_HOME counts here as a player-user mode and is also what is_game_loading
	/// checks.
	/// </summary>
	public static bool is_player_user() {
		return Config.mode == StageMode.MODE_BUILDER || Config.mode == StageMode.MODE_NONE ||
			Config.mode == StageMode.MODE_DEPLOY || Config.mode == StageMode.MODE_RETURNING_HOME;
	}
	
	public static bool is_battle_mode() {
		return Config.mode == StageMode.MODE_PVE_BATTLE || Config.mode == StageMode.MODE_PVP_BATTLE ||
			Config.mode == StageMode.MODE_FRIEND_TRAINING;
	}
	
	public static bool is_game_loading {
		get { return Config.mode == StageMode.MODE_RETURNING_HOME; }
	}
	
	public static bool is_dev {
        get { return SharedConfig.development || Config.app_user.is_tester; }
    }
	
	public static bool is_mobile {
	    get { return HardConfig.social_network == "mobile"; }
	}

	public static bool is_connected {
		// The null check makes this false until a scene is assigned.
		get { return scene != null && scene.is_connected; }
	}
	
	public static Color green_safe_zone = new Color(76f/255.0f, 1f, 249f/255.0f, 1f);
	public static Color red_safe_zone = new Color(1f, 0f, 0f, 1f);
	public static float DEPLOY_UNIT_RADIUS = 1;
	
	public static int SEARCH_PLACE_SIZE = 10;
	
	/// <summary>
	/// Casting Color32 to Color converts 0–255 channels to the 0–1 range.
	/// </summary>
	public static Color c_defeat = (Color32)new Color32(255,0,0,255);
	public static Color c_victory = new Color (255f, 255f, 0f, 255f);
	
	public static float EXTRACTOR_SHOW_ICON_DELAY = 45;
	
	public static int MAX_CHAT_MESSAGES = 20;
	public static Color c_exp = (Color32)new Color32(12,151,151,255);
	public static Color c_gold = (Color32)new Color32(51,200,150,255);
	public static Color c_money = (Color32)new Color32(255,102,255,255);
	
	public static float NORMAL_ARMOR_VALUE = 15.0f;
	public static float SILVER_ARMOR_VALUE = 70.0f;
		
	public static int[] quality_fill_rate_needed = new int[] { 2000, 3500 };

	/// <summary>
	/// The initial mode is set without calling refresh_mode.
	/// </summary>
	static StageMode _mode = StageMode.MODE_BUILDER;
	
	public static StageMode mode {
        get {
            return _mode;
        }
        set {
        	// Compared before assigning: setting the current mode again skips the GUI refresh.
        	bool sub = (_mode != value);
        	
            _mode = value;
            
            if(sub) {
            	gui_manager.refresh_mode();
            }
        }
    }

	public static bool pro_skin = false;

	/// <summary>
	/// A null or different IOS_URL_PARAM gives false.
	/// </summary>
	public static bool useApproveServer {
		get { return Config.IOS_URL_PARAM == "ios_aprove"; }
	}
	public static float timeFromStartup = 0;

	public static string appsflyerConversationData;

	public static bool first_run = false;

}
