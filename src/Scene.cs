/*
 * Runs the game client's session from startup to shutdown. Startup reads the data files,
 * initializes the social API and queues a login. Each frame it handles Escape navigation and the
 * inactivity timers, and each server response goes through one pipeline: load_generic_data, then
 * load_user_data, before_load_field and load_field, then after_load_field through
 * finish_load_field. The per-response flags all_field and field_loaded carry state from one stage
 * to the next, while is_first_request and is_connected carry state across responses. Navigation
 * helpers set Config.mode and queue a command after a delay. The disconnect, relogin and restart
 * paths all go through reset_managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using socialapi;

public class Scene : BaseScene
{
	/// <summary>
	/// True until the first full response has been processed. disconnect and reset_managers set it
	/// back to true, which makes the next response run the one-time initialization in
	/// before_load_field and after_load_field again.
	/// </summary>
	public bool is_first_request;
	/// <summary>
	/// Set only in load_generic_data, on the first request, after the version check passes. Cleared
	/// by disconnect and restart_game. FixedUpdate and the inactivity logic in Update do nothing
	/// while it is false.
	/// </summary>
	public bool is_connected;
	
	public EventDispatcher global_dispatcher;
	
	/// <summary>
	/// The Time.time at which the next user tick is due. update_server_time moves it forward by
	/// Config.TICK_UPDATE_INTERVAL after each tick.
	/// </summary>
	private float _tick_timer;
	/// <summary>
	/// Adds Time.deltaTime on each update_server_time call, so it grows only while connected or on
	/// a resume from pause.
	/// </summary>
	private float _start_timer;
	
	/// <summary>
	/// server_time in whole seconds, captured when the app pauses or when reset_sleep_timer is
	/// called. check_game_after_pause compares it with the time after the resume.
	/// </summary>
	private int _sleep_timer; 

	private Vector3 originPosition;
	private Quaternion originRotation;
	
	public LoadScreen load_screen;

	/// <summary>
	/// Seconds since the last reset_inactivity; it does not grow in battle modes. Every response
	/// that passes the technical_works check resets it.
	/// </summary>
	private float _inactive_timer;
	
	// For rude checking
	private float _last_activity_time;
	/// <summary>
	/// Updated only when the cursor is inside the screen, so movement outside the window does not
	/// count as activity.
	/// </summary>
	private Vector3 _last_mouse_pos;
	
	/// <summary>
	/// Seconds taken from the server's server_time field. update_server_time then advances it by
	/// the local wall-clock time that has passed.
	/// </summary>
	private double _server_time;
	
	public bool IsManualOpenLoadScreen { get; set; }

	/// <summary>
	/// The three snapshots below are the baseline for the clock comparison in FixedUpdate. Start
	/// takes them, and OnApplicationPause retakes them on every pause and resume.
	/// </summary>
	private DateTime olddt3 ;
	private long oldTick3;
	private float oldTime;

	/// <summary>
	/// Both flags are reset at the start of every response. field_loaded means the response carried
	/// a "field" key, and all_field comes from RtsHash.is_all_field. Together they decide which
	/// steps after_load_field runs.
	/// </summary>
	private bool all_field;
	private bool field_loaded;
	/// <summary>
	/// DateTime.MinValue means there is no baseline yet. The next update_server_time call then only
	/// records the time and adds nothing to _server_time.
	/// </summary>
	private DateTime _last_dt;

	private HeroItem hero_to_show;

	/// <summary>
	/// Holds the target id between view_user or attack_user and the process_* method invoked one
	/// second later. A second call within that second overwrites the first id.
	/// </summary>
	private string _user_to_view;
	
	/// <summary>
	/// Set through service_mode(). When true, check_game_after_pause uses the services restart
	/// limit.
	/// </summary>
	private bool _service_mode;
	
	public float start_timer
	{
		get { return _start_timer; }
	}
		
	/// <summary>
	/// Truncates the fractional seconds; for example, 1234.9 gives 1234.
	/// </summary>
	public override int server_time
	{
		get { return (int)_server_time; }
	}
	
	public double real_server_time
	{
		get { return _server_time; }
	}

	/// <summary>
	/// Registers this object as Config.scene and creates empty app and current users plus the event
	/// dispatcher. This happens in Awake so they exist before any Start runs.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		Config.scene = this;
		
		Config.app_user = new User();
		Config.current_user = new User();

		global_dispatcher = new EventDispatcher();
		
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	
	/// <summary>
	/// The data read is asynchronous, and initialization continues in data_inited once it
	/// completes. The remaining steps here run right away, without waiting for the data.
	/// </summary>
	public void Start()
	{
		MonoSingleton<DataParser>.Instance.read(data_inited);

        // Baseline for the DateTime-versus-realtime comparison in FixedUpdate.
        olddt3 = DateTime.Now;
        oldTick3 =  Environment.TickCount;
        oldTime = Time.realtimeSinceStartup;
		
		UIDrawCall.ReleaseAll();
		Resources.UnloadUnusedAssets();
		
		Config.reward_manager = new RewardManager();
		
		QualityManager.reset();
		Application.targetFrameRate = 50;
		
		is_first_request = true;
		is_connected = false;
		_start_timer = 0;

		preload_resources();
		
		MonoSingleton<ErrorManager>.Instance.init();

		Singleton<LogManager>.Instance.init();

		load_screen.login_close();
	}

	/// <summary>
	/// Runs after the data files are parsed. It wires the request queue to the configured servers
	/// and to this scene as its listener, initializes the field and GUI panels, and schedules
	/// init_api.
	/// </summary>
	private void data_inited()
	{
		Config.bundles_manager = gameObject.AddComponent<MobileBundleManager>();
		
		MonoSingleton<SoundManager>.Instance.init();

		Config.request_queue.set_servers(SharedConfig.servers);		
		Config.request_queue.set_listener(this);

		Config.field.init();
		
		// DontRequireReceiver lets child objects without an init_panel method be skipped without
		// an error.
		Config.gui_manager.BroadcastMessage("init_panel", SendMessageOptions.DontRequireReceiver);

		if(Config.install)
		{
			SettingsManager.write_int("installed", 1);
		}

        // 100f / 1000 gives a 0.1 second delay.
        Invoke("init_api", 100f / 1000);
	}

	/// <summary>
	/// Does nothing once connected. In iframe mode the flashvars come from the host page through
	/// ExternalCall, and the argument passed is this object's hierarchy path. Otherwise a JSON
	/// object holding only the network name is built and handed to set_flashvars directly.
	/// </summary>
	public void init_api()
	{
		if(Config.scene.is_connected) return;
		
		if(HardConfig.social_network == "iframe")
		{
			Application.ExternalCall( "SendFlashvarsToPlayer", transform.GetPath() );
		}
		else
		{
			Hashtable hash_flashvars = new Hashtable();
			hash_flashvars.Add("network" , HardConfig.social_network);
			set_flashvars(MiniJsonExtensions.toJson(hash_flashvars));
		}

	}
	
	/// <summary>
	/// The INIT_OK listener is added before init is called, so a completion that arrives during
	/// init is not missed.
	/// </summary>
	public void set_flashvars(string json_vars)
	{
		Hashtable vars = MiniJsonExtensions.hashtableFromJson(json_vars);
		DORDAVIOSocApi.GLOBAL_DISPATCHER.addEventListener(NetworkEvent.INIT_OK, on_api_inited);
		DORDAVIOSocApi.init(vars);
		
		if(Config.is_mobile)
		{
			Singleton<IntegrationManager>.Instance.reset();
		}
	}

	/// <summary>
	/// Removes itself first, so the user id is stored and login runs once per subscription.
	/// </summary>
	private void on_api_inited(SimpleEvent ev)
	{
		DORDAVIOSocApi.GLOBAL_DISPATCHER.removeEventListener(NetworkEvent.INIT_OK, on_api_inited);

        SettingsManager.init_settings();
		RtsDebug.Log("Scene", "INIT OK! id:" + DORDAVIOSocApi.api.getUserNetworkId());
		Config.viewer_id = DORDAVIOSocApi.api.getUserNetworkId();
		login();
	}

	protected override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
		// Sends the "exit" command through agony_request as the app shuts down.
		Config.request_queue.agony_request("exit");
	}

	/// <summary>
	/// Loads each prefab once so that later lookups hit the resource cache; the return values are
	/// discarded.
	/// </summary>
	private void preload_resources()
	{
		ResourcesManager.GetPrefab("Prefubs/Misc/Particles/FireMeduim") ;
		ResourcesManager.GetPrefab("Prefubs/Misc/Particles/DerbisSmall") ;
		ResourcesManager.GetPrefab("Prefubs/Misc/Particles/DerbisMedium");
		ResourcesManager.GetPrefab( "Prefubs/Misc/Particles/medium_explosion");
		ResourcesManager.GetPrefab( "Prefubs/Misc/Particles/BuildingSmoke");
		ResourcesManager.GetPrefab( "Prefubs/Skills/nuclear_explosion");
		ResourcesManager.GetPrefab( "Prefubs/Skills/money_stole");
		ResourcesManager.GetPrefab( "Prefubs/Units/Human/bomb");

		ResourcesManager.GetPrefab( "UIItems/healthbar");
		ResourcesManager.GetPrefab( "UIItems/ObjectMenu");
		ResourcesManager.GetPrefab( "UIItems/ObjectProgress");
		ResourcesManager.GetPrefab( "UIItems/MoveArrows");
		ResourcesManager.GetPrefab( "UIItems/ObjectTitle");
		ResourcesManager.GetPrefab( "UIItems/BuyBuildingMenu");
		ResourcesManager.GetPrefab( "UIItems/CollectMoney");
		ResourcesManager.GetPrefab( "Prefubs/Misc/highlight");
		ResourcesManager.GetPrefab( "Prefubs/Misc/select_material");
	}

	public override void Update()
	{
		base.Update();
		
		// Escape is handled in priority order: it is ignored while the load screen is shown, a
		// tutorial runs or a booster is active. Otherwise it quits when not connected, backs out
		// of the top dialog, returns home from any viewing mode, or in builder mode closes the
		// chat or asks before quitting.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(load_screen.gameObject.activeSelf  && Config.gui_manager.shown_dialog_count == 0) return;
			
			if(load_screen.gameObject.activeSelf || TutorialManager.tutorial_active || Singleton<ScrollManager>.Instance.booster_active)
			return;
			
			// Before a connection exists, Escape quits with no confirmation.
			if(!is_connected) 
			{
				on_exit();
			}
			else if(Config.gui_manager.shown_dialog_count > 0)
			{
				Config.gui_manager.get_current_dialog().on_back();
			}
			else if(Config.mode == StageMode.MODE_FRIEND_VIEW || 
				Config.mode == StageMode.MODE_USER_VIEW ||
				Config.mode == StageMode.MODE_PVE_PREVIEW ||
				Config.mode == StageMode.MODE_PVP_PREVIEW ||
				Config.mode == StageMode.MODE_REPLAY)
			{
				return_home();
			}
			else if(Config.mode == StageMode.MODE_BUILDER)
			{
				if(!Config.gui_manager.chat_panel.closed)
				{
					Config.gui_manager.chat_panel.on_toggle_chat();
					return;
				}
				
				// A confirmation alert whose OK handler is on_exit, which calls Application.Quit.
				Hashtable obj = new Hashtable();
				obj.Add("title" , LanguageManager.get_key("exit_game_label"));
				obj.Add("text" , LanguageManager.get_key("exit_game_warninig"));
				obj.Add("on_ok" , new SimpleDelegate(on_exit));
				
				GenericBaseDialog<AlertDialog>.show_dialog(obj);
			}
		}
	
		if(is_connected)
		{
			// Time spent in battle modes does not count toward inactivity.
			if(!Config.is_battle_mode())
			{
				_inactive_timer += Time.deltaTime;
			}

			// Past SharedConfig.player_online_time the session is dropped and the offline dialog
			// is shown with run_timer set to false.
			if(_inactive_timer > SharedConfig.player_online_time)
			{
				disconnect(LanguageManager.get_key("offline_title"),
				           LanguageManager.get_key("offline_text"),
				           LanguageManager.get_key("offline_button"),
				           false);
			}

			// At 150 seconds a "sync" is queued and the timer resets, but only if a tutorial is
			// running or the mouse moved within the last 150 seconds. Otherwise the timer keeps
			// growing toward player_online_time, unless a server response resets it first.
			if(_inactive_timer >= 150f)
			{
				if(TutorialManager.tutorial_active || Time.time - _last_activity_time < 150f)
				{
					Config.request_queue.add_queued_command("sync");
					_inactive_timer = 0;
				}
			}
			
			if (Input.mousePosition != _last_mouse_pos)
			{
				if (Input.mousePosition.x >= 0 && Input.mousePosition.y >= 0 &&
					Input.mousePosition.x <= Screen.width && Input.mousePosition.y <= Screen.height)
				{
					_last_activity_time = Time.time;
					_last_mouse_pos = Input.mousePosition;
				}
			}
		}

		// The custom coroutine manager is advanced every frame, whether or not a connection
		// exists.
		MonoSingleton<CoroutineManager>.Instance.UpdateAllCoroutines(Time.frameCount,Time.time);
	}
	
	public void reset_inactivity()
	{
		_inactive_timer = 0;
	}
	
	/// <summary>
	/// Tears the session down in a fixed order: field, managers, request queue, reward seed, chat,
	/// dialogs, and finally the load screen. Setting is_first_request makes the next login response
	/// run full initialization again.
	/// </summary>
	public void disconnect()
	{
		is_connected = false;
		
		Config.field.clear_field();

		reset_managers();
		
		is_first_request = true;
		
		Config.request_queue.restart();
		
		Config.reward_manager.seed = 0;
		
		MonoSingleton<ChatManager>.Instance.Clear();
		
		Config.gui_manager.close_all_dialogs();
		
		load_screen.close();
	}
	
	/// <summary>
	/// Performs the same teardown, then shows OfflineDialog. run_timer is passed through to the
	/// dialog: it is false for inactivity and true for a lost connection.
	/// </summary>
	public void disconnect(string title, string text, string button_text, bool run_timer)
	{
		disconnect();
		
		Hashtable obj = new Hashtable();
		obj.Add("title" , title);
		obj.Add("text" , text);
		obj.Add("button_text" , button_text);
		obj.Add("run_timer" , run_timer);
		
		GenericBaseDialog<OfflineDialog>.show_dialog(obj);
	}
	
	private void on_exit()
	{
		Application.Quit();		
	}
	
	/// <summary>
	/// Advances _server_time by the wall-clock gap since the previous call. For example, if
	/// _last_dt is 12:00:00.0 and now is 12:00:00.5, it adds 0.5. It then ticks the users once per
	/// TICK_UPDATE_INTERVAL, and current_user is ticked only when it is a different user from
	/// app_user.
	/// </summary>
	private void update_server_time()
	{
		if(_last_dt != DateTime.MinValue)
		{
			_server_time += (DateTime.Now - _last_dt).TotalSeconds;
		}
		
		_last_dt = DateTime.Now;
		
		_start_timer += Time.deltaTime;
		
		if(_tick_timer < Time.time)
		{
			Config.app_user.tick();
			
			if(Config.app_user.user_id != Config.current_user.user_id)
			{
				Config.current_user.tick();
			}
			
			_tick_timer = Time.time + Config.TICK_UPDATE_INTERVAL;
		}
	}

	/// <summary>
	/// While connected, compares the elapsed DateTime.Now against the elapsed realtimeSinceStartup,
	/// both measured from the last baseline. For example, if the system clock moves 10 s while real
	/// time moves 2 s, t4 is 8000, which is above 5000, so the values are logged and the game
	/// restarts. The baseline is reset only in Start and on pause, so differences add up over the
	/// whole session.
	/// </summary>
	public void FixedUpdate()
	{
		if(!is_connected) return;

		update_server_time();
		
		
			if(is_connected)
			{
				float t4 ;
				TimeSpan span4 = new TimeSpan();
				span4 = (DateTime.Now - olddt3);
				t4=Mathf.Abs((float) span4.TotalMilliseconds - (Time.realtimeSinceStartup - oldTime)*1000f);
				if(t4 > 5000f)
				{
                    Debug.Log("Now " + DateTime.Now);
                    Debug.Log("Old " + olddt3);
                    Debug.Log("Now ticks" + Environment.TickCount);
                    Debug.Log("Old ticks" + oldTick3);
                    Debug.Log("diff1 " + (DateTime.Now - olddt3).TotalMilliseconds);
					Debug.Log("diff2 " + (Environment.TickCount - oldTick3));
					hack_disconect();
					return;
				}
			}
		
	}

	/// <summary>
	/// Restarts the game.
	/// </summary>
	public void hack_disconect()
	{
		restart_game();
	}

	/// <summary>
	/// Skips login if a session already exists; otherwise statistics are initialized before the
	/// login command is queued.
	/// </summary>
	private void login()
	{
		if(Config.scene.is_connected) return;
		
		StatisticsManager.init_statistics();
		
		relogin();
	}
	
	/// <summary>
	/// Scheduled one second after a response carrying "relogin". It tears down the session and then
	/// logs in again.
	/// </summary>
	private void process_relogin()
	{
		disconnect();
		relogin();
	}
	
	/// <summary>
	/// During a tutorial the whole game is reloaded instead. Otherwise dialogs and managers are
	/// reset, the mode returns to builder, and a login command is queued with the language and
	/// user_time.
	/// </summary>
	public void relogin()
	{
		if(TutorialManager.tutorial_active)
		{
			TutorialManager.tutorial_active = false;
			DORDAVIOSocApi.reload_game();
			return;
		}
		
		Config.gui_manager.close_all_dialogs();
		
		reset_managers();
		
		Config.reward_manager.seed = 0;
		
		Config.mode = StageMode.MODE_BUILDER;
		// user_time is whole seconds from 1970-01-01 to DateTime.Now. Because it is based on local
		// time, the device's UTC offset is included.
		Config.request_queue.add_queued_command("login" , new Hashtable() { {"user_time" , (int)(DateTime.Now - (new DateTime(1970, 1, 1))).TotalSeconds}, {"lang" , LanguageManager.current_lang}});
	}
	
	/// <summary>
	/// Returns every game subsystem to its empty state. StopAllCoroutines stops only coroutines
	/// started on this MonoBehaviour. global_dispatcher.clear removes every listener that other
	/// code registered on it.
	/// </summary>
	public void reset_managers()
	{
		is_first_request = true;
		
		StopAllCoroutines();
		
		Config.field.cancel_loading();
		
		MonoSingleton<ReplayManager>.Instance.reset();
		
		FriendsAppList.reset_loaded();
		Singleton<FriendListManager>.Instance.reset();
		
		reset_query();
		
		MonoSingleton<GuiManager>.Instance.reset();
		
		if(Config.is_mobile)
		{
			Singleton<IntegrationManager>.Instance.reset();
		}
		
		ItemsManager.reset();
		UpgradesManager.reset();
		PveManager.reset();
		
		Singleton<DailyGiftsManager>.Instance.reset();
		
		QuestManager.reset();
		
		MonoSingleton<ChatManager>.Instance.reset();
		
		DefenceUnitsManager.clear();
		
		HeroesManager.reset();
		
		MonoSingleton<AttackManager>.Instance.reset_attack();
		
		TutorialManager.reset();
		
		MonoSingleton<EffectsManager>.Instance.clear_effects();
		
		SettingsManager.reset_buildings_data();
		
		MonoSingleton<SoundManager>.Instance.reset();

		global_dispatcher.clear();
		
		Singleton<SupportManager>.Instance.reset();
		
		MonoSingleton<VideoAdsManager>.Instance.reset();
		
		Singleton<ScrollManager>.Instance.reset_drops();
	}

	//PROCESS RESPONSE
	protected override void start_process_response(Hashtable obj)
	{
		// Reset before any stage runs, so after_load_field never sees the values from a previous
		// response.
		all_field = false;
		field_loaded = false;
		
		// A false result means the response was consumed, for example by an error, relogin or
		// version mismatch, so the field stages are skipped.
		bool process_loaded = load_generic_data(obj);
		if(process_loaded)
		{
			// Responses marked async leave both user objects unchanged.
			bool is_async = RtsHash.get_bool(obj, "async", false);
			if(!is_async)
			{
				load_user_data(obj);
			}
			before_load_field(obj);
			// Without a field, load_field finishes immediately. With a field, after_load_field and
			// end_process_response run only when finish_load_field is called.
			load_field(obj);	
		}
		else
		{
			end_process_response(); 
		}
	}

	private bool load_generic_data(Hashtable obj)
	{
		// Keeps the screen awake during tutorials, battles and previews, and returns to the system
		// setting in other modes.
		if(TutorialManager.tutorial_active || Config.mode == StageMode.MODE_FRIEND_TRAINING || Config.mode == StageMode.MODE_PVE_BATTLE ||
		   Config.mode == StageMode.MODE_PVE_PREVIEW || Config.mode == StageMode.MODE_PVP_BATTLE || Config.mode == StageMode.MODE_PVP_PREVIEW)
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		} 
		else 
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
		
		// Checked before reset_inactivity. The session is torn down and a non-closable alert is
		// shown whose OK handler restarts the game.
		if(obj.ContainsKey("technical_works"))
		{
			disconnect();
			Hashtable error_data = new Hashtable();
			error_data.Add("title" , LanguageManager.get_key("technical_works_mode_title"));
			error_data.Add("text" , LanguageManager.get_key("technical_works_mode_text"));
			error_data.Add("on_ok" , new SimpleDelegate(restart_game));
			error_data.Add("no_close" , true);
			GenericBaseDialog<AlertDialog>.show_dialog(error_data);
			return false;
		}
		reset_inactivity();
		
		if(obj.ContainsKey("auth_data"))
		{
			Hashtable auth_data = obj["auth_data"] as Hashtable;
			// Stores the server-issued user id and auth key through the social API.
			DORDAVIOSocApi.api.saveAuthData(auth_data["user_id"].ToString(), auth_data["auth_key"].ToString());
		}
		
		if(obj.ContainsKey("render_time"))
		{
			RtsDebug.Log("Server render", obj["render_time"].ToString());
			RtsDebug.Log("Server processor", obj["processor_time"].ToString());
		}

		if(obj.ContainsKey ("disconnect_from_sn"))
		{
			Singleton<IntegrationManager>.Instance.disconnect_all();
		}
		
		// Closes the load screen and defers the relogin by one second, skipping the rest of this
		// response.
		if(obj.ContainsKey("relogin"))
		{
			load_screen.close();
			Invoke("process_relogin", 1);
			return false;
		}
		
		// The error is written to the console and to the request debug log, a report is sent, and
		// processing stops.
		if(obj.ContainsKey("error"))
		{
			RtsConsole.add_line("[ff0000]" + obj["error"].ToString());
			RequestDebugManager.add_client_line("SERVER ERROR  " + obj["error"].ToString());
			RequestDebugManager.send_report();
			return false;
		}
		
		if(obj.ContainsKey("seed_error"))
		{
			disconnect();
			Hashtable error_data = new Hashtable();
			error_data.Add("title" , LanguageManager.get_key("seed_error_title"));
			error_data.Add("text" , LanguageManager.get_key(Config.is_mobile ? "seed_error_text_mobile" : "seed_error_text"));
			error_data.Add("on_ok" , new SimpleDelegate(restart_game));
			error_data.Add("ok_label" , LanguageManager.get_key("offline_button"));
			error_data.Add("no_close" , true);
			GenericBaseDialog<AlertDialog>.show_dialog(error_data);
			return false;
		}
		
		if(obj.ContainsKey("messages"))
		{
			ArrayList global_messages = RtsHash.messages(obj);
			for (int i = 0; i < global_messages.Count; i++)
			{
				Config.gui_manager.spawn_notice_text(LanguageManager.get_key(global_messages[i].ToString()), Color.yellow);
			}
		}
		
		// When a response carries server_time, it replaces the local clock. On the first request
		// _last_dt is also cleared, so the next update_server_time does not add a delta measured
		// before this response.
		if(obj.ContainsKey("server_time"))
		{
			_server_time = double.Parse(obj["server_time"].ToString());
			if(Config.mode != StageMode.MODE_REPLAY) Time.timeScale = SharedConfig.TimeScale;
			if(is_first_request) _last_dt = DateTime.MinValue;
		}
		
		if(obj.ContainsKey("alert"))
		{
			Hashtable err_data = new Hashtable();
			err_data.Add("title" , LanguageManager.get_key("alert"));
			err_data.Add("text" , LanguageManager.get_key(obj["alert"].ToString()));
			GenericBaseDialog<AlertDialog>.show_dialog(err_data);

			Config.mode = StageMode.MODE_BUILDER;
			Invoke("open_load_screen", 0.5f);
		}
		
		// "version" must be present as a boxed int; the unboxing cast throws for any other type. A
		// server version above HardConfig.version stops processing and shows the update prompt.
		int version = (int)obj["version"];
		if(version > HardConfig.version)
		{
			version_error();
			return false;
		}
		
		// is_connected is set here only on the first request, after the version check has passed.
		if(is_first_request) is_connected = true;
		
		if(obj.ContainsKey("seed"))
		{
			// The seed only moves upward. For example, a server value of 5 with a local value of 7
			// keeps 7.
			int seed = int.Parse( obj["seed"].ToString() );
			Config.reward_manager.seed = Mathf.Max(seed, Config.reward_manager.seed);
		}
		
		if(obj.ContainsKey("clan_event_pre_update"))
		{
			ClanManager.process_clan_event(obj["clan_event_pre_update"] as Hashtable);
		}
		
		return true;
	}
	
	/// <summary>
	/// Snapshots gold, level, rank and clan before overwriting app_user, so that changes can be
	/// detected. For example, gold going from 500 to 300 raises a "spend" quest event of 200.
	/// Rank-up and level-up dialogs are skipped on the first request and during tutorials.
	/// </summary>
	private void load_user_data(Hashtable obj)
	{
		bool is_home = obj.ContainsKey("home");
		int upt_gold = (int)Config.app_user.gold;
		if(obj.ContainsKey("user"))
		{
			int upt_level = (int) Config.app_user.level;
			int upt_rank = Config.app_user.rank;
			int upt_clan_id = Config.app_user.clan_id;

			Config.app_user.from_json_data(RtsHash.user(obj));

			StatisticsManager.update_session_id(Config.app_user.session_id);
			Config.viewer_id = Config.app_user.user_id;
			
			Config.app_user.check_inbox();

			if(!is_first_request)
			{
				StatisticsManager.update_ab_version();
				
				if(upt_rank != Config.app_user.rank && !TutorialManager.tutorial_active) show_rankup(Config.app_user.rank);

				if(upt_level != (int)Config.app_user.level)
				{
					if(!TutorialManager.tutorial_active) show_levelup((int)Config.app_user.level);
					StatisticsManager.track_level_up((int)Config.app_user.level);
				}
			}
			
			if(upt_gold > (int)Config.app_user.gold)
			{
				QuestManager.add_event("spend", "gold", upt_gold - (int)Config.app_user.gold);
			}

			// current_user is taken from "current_user" if present. Otherwise, at home or when
			// viewing one's own base, it is rebuilt from the same "user" data as app_user.
			if(obj.ContainsKey("current_user"))
			{
				Config.current_user.from_json_data(RtsHash.current_user(obj));
			}
			else if(is_home || Config.is_player_user())
			{
				Config.current_user.from_json_data(RtsHash.user(obj));
			}
			
			// Cleared here; before_load_field assigns it again from either app_user or
			// current_clan_user.
			Config.current_user.ClanUser = null;
			if(!is_first_request && upt_clan_id != Config.app_user.clan_id)
			{
				MonoSingleton<ChatManager>.Instance.update_user();
			}
		}
	}
	
	/// <summary>
	/// Applies clan, PvE, upgrade and tournament data before the field is built. When viewing one's
	/// own base, current_user.ClanUser is the same object as app_user.ClanUser.
	/// </summary>
	private void before_load_field(Hashtable obj)
	{
		if(obj.ContainsKey("clan_udated"))
		{
			MonoSingleton<ChatManager>.Instance.update_clan();
		}
		
		if(obj.ContainsKey("user_udated"))
		{
			MonoSingleton<ChatManager>.Instance.update_user();
		}
		
		if(obj.ContainsKey("clan_user"))
		{
			Config.app_user.ClanUser = ClanUserBase.from_json_data(obj["clan_user"] as Hashtable);
			if(ClanInfoManager.contains(Config.app_user.clan_id))
			{
				ClanInfoBase clan_info = ClanInfoManager.get_clan_info(Config.app_user.clan_id);
				clan_info.update_clan_member(obj["clan_user"] as Hashtable);
			}
			
			if(obj.ContainsKey("clan_created"))
			{
				show_clan_created(obj["clan_created"].ToString());
			}
		}

		if(obj.ContainsKey("clan_event"))
		{
			ClanManager.process_clan_event(obj["clan_event"] as Hashtable);
		}
		
		if (obj.ContainsKey("clan_dissolution"))
		{
			Config.app_user.clan_id = 0;
			Config.app_user.ClanUser = null;
		}
		
		if(Config.is_player_user())
		{
			Config.current_user.ClanUser = Config.app_user.ClanUser;
		}
		else if(obj.ContainsKey("current_clan_user"))
		{
			Config.current_user.ClanUser = ClanUserBase.from_json_data(obj["current_clan_user"] as Hashtable);
		}
		
		// Tutorial listeners and SupportManager are initialized once per session.
		if(is_first_request)
		{
			TutorialManager.AddTutorialEventListeners();
			
			Singleton<SupportManager>.Instance.init();
		}
		
		if(obj.ContainsKey("pve"))
		{
			PveManager.load_pve(RtsHash.pve(obj), all_field);
		}
		
		if(obj.ContainsKey("upgrades"))
		{
			UpgradesManager.load_upgrades(RtsHash.upgrades(obj));
		}
		
		if(obj.ContainsKey("current_upgrades"))
		{
			UpgradesManager.load_current_upgrades(RtsHash.current_upgrades(obj));
		}
		
		TournamentManager.load_response(obj);
		ClanTournamentManager.load_response(obj);
	}

	/// <summary>
	/// The all_field and field_loaded flags are set only here. If the response has no field,
	/// processing goes straight to finish_load_field.
	/// </summary>
	private void load_field(Hashtable obj)
	{
		if(obj.ContainsKey("field"))
		{
			all_field = RtsHash.is_all_field(obj);
			field_loaded = true;
			Config.field.from_obj(obj);
		}
		else
		{
			finish_load_field();
		}
	}
	
	/// <summary>
	/// Reads current_response rather than taking a parameter, so the response being finished is the
	/// one the base class holds.
	/// </summary>
	public void finish_load_field()
	{
		after_load_field(current_response);
		end_process_response();
	}

	/// <summary>
	/// Applies everything that needs the field to exist. under_attack and ban tear down the session
	/// and skip the rest, although finish_load_field still calls end_process_response afterwards.
	/// </summary>
	private void after_load_field(Hashtable obj)
	{
		if(obj.ContainsKey("under_attack"))
		{
			disconnect();
			GenericBaseDialog<UnderAttackDialog>.show_dialog(null);
			return;
		}
		
		if(obj.ContainsKey("ban"))
		{
			disconnect();
			Hashtable banData = new Hashtable();
			banData.Add("time", obj["ban"]);
			GenericBaseDialog<BanDialog>.show_dialog(banData);
			return;
		}

		// A full field on one's own base counts buildings (first request only), places workers and
		// fills bonus objects. Every full field closes dialogs, outside a running tutorial or
		// during a single task, and schedules the load screen to open 0.5 s later.
		if(field_loaded)
		{
			if(all_field)
			{
				if (Config.is_player_user()) 
				{
					if (is_first_request) 
					{
						Config.field.analize_blds_count();
					}
					
					WorkerManager.AddWorkersToStage();
					// each debris (Derbis1, 2, 3) gets its daily bonus (bonus_1, 2, 3); the pick of a spent one is refused (process_local_pick_daily_bonus)
					foreach (ObjectBase o in Config.field._id_to_object.Values) {
						string key = "bonus_" + o.base_class.item_name.Replace("Derbis", "");
						if (o is BonusObjectBase)
							(o as BonusObjectBase).set_bonus_data(key, (RewardData)(SharedConfig.daily_bonuses[key] as Hashtable)["reward"]);
					}
				}
				
				BombAI.no_targets = false;
				
				if(!TutorialManager.tutorial_active || TutorialManager.single_task_active)
				{
					Config.gui_manager.close_all_dialogs();
				} 
				
				if(Config.is_player_user())
				{
					Singleton<ScrollManager>.Instance.add_user_scrolls();
					Config.mode = StageMode.MODE_BUILDER;
				}
				
				Invoke("open_load_screen", 0.5f);
			}
			
			if(Config.is_player_user())
			{
				UnitsCapacityManager.cache_available_units();
			}
		}
		
		// On the first request the level-up dialog is shown here, because load_user_data skips it
		// for the first request. On later requests only the chat user is refreshed.
		if(obj.ContainsKey("levelup"))
		{
			if(is_first_request)
			{
				if(!TutorialManager.tutorial_active) show_levelup((int)Config.app_user.level);
				StatisticsManager.track_level_up((int)Config.app_user.level);
			}
			else
			{
				MonoSingleton<ChatManager>.Instance.update_user();
			}
		}
		
		if(field_loaded)
		{
			LimitationManager.update_shop_avaliable_content();
		}
		
		if(all_field && !Config.is_player_user())
		{
			MonoSingleton<AttackManager>.Instance.calc_avaliable_loot();
			
			MonoSingleton<AttackManager>.Instance.init_army_count();
		}
		
		// Defence units come from app_user on one's own base or in deploy mode. Outside friend
		// training they come from current_user; friend training handles them further below.
		if(Config.is_player_user() || Config.mode == StageMode.MODE_DEPLOY)
		{	
			if(all_field)
			{
				DronManager.AddDrons(true);
				
				DefenceUnitsManager.clear();
				
				MonoSingleton<AttackManager>.Instance.reset_attack();
			}
			
			DefenceUnitsManager.update_defence_units(Config.app_user.defence_units);
		}
		else if(Config.mode != StageMode.MODE_FRIEND_TRAINING)
		{
			DefenceUnitsManager.update_defence_units(Config.current_user.defence_units);
		}
		
		if(obj.ContainsKey("heroes"))
		{
			HeroesManager.load_user_heroes(RtsHash.heroes(obj));
		}
		
		if(!Config.is_player_user() && obj.ContainsKey("current_user_heroes"))
		{
			HeroesManager.load_current_heroes(obj["current_user_heroes"] as ArrayList);
		}
		
		if(obj.ContainsKey("new_hero"))
		{
			HeroesManager.add_new_hero(obj["new_hero"] as Hashtable);
		}
		
		if(!Config.is_player_user() && obj.ContainsKey("current_user") && Config.mode == StageMode.MODE_FRIEND_TRAINING)
		{
			DefenceUnitsManager.update_defence_units(Config.current_user.defence_units);
		}
		
		if(field_loaded)
		{
			DefenceUnitsManager.check_positions();
			
			// After a full field the camera jumps to the HQ, when one exists, and the zoom is
			// reset.
			if(all_field && LimitationManager.hq != null) 
			{
				Config.camera_manager.cameras[Config.camera_manager.current_cam].instatn_move(LimitationManager.hq.object_transform.position);
				Config.camera_manager.cameras[Config.camera_manager.current_cam].reset_zoom();
			}
		}
		
		if(obj.ContainsKey("quests"))
		{
			QuestManager.load_quest_quests(RtsHash.quests(obj));
		}
		
		if(obj.ContainsKey("items"))
		{
			ItemsManager.load_items(RtsHash.items(obj));
		} 
		else if(all_field)
		{
			ItemsManager.force_item_changed();
		}
		
		if(all_field || obj.ContainsKey("check_inventory"))
		{
			if(Config.is_player_user()) 
		   {
				ItemsManager.check_inventory_size();
		   }
		}
		
		if(is_first_request)
		{
			RtsDebug.Log("AB", "session is '" + Config.app_user.ab_group + "'");
			StatisticsManager.launch();
			StatisticsManager.track_loading_time(Time.realtimeSinceStartup);
			
			Application.ExternalCall("show_like_block");
			
			Config.camera_manager.read_settings();
		}
		
		if(obj.ContainsKey("friends"))
		{
			FriendsAppList.load_server_info(RtsHash.friends(obj));
		}
		
		if(obj.ContainsKey("elo"))
		{
			Hashtable elo = obj["elo"] as Hashtable;
			Config.current_user.elo_win = int.Parse(elo["win"].ToString());
			Config.current_user.elo_lose = int.Parse(elo["lose"].ToString());
		}
		
		if(obj.ContainsKey("attack_list"))
		{
			AttackListManager.Load_attacks_all(RtsHash.attack_list(obj));
		}

		AdminMessagesManager.load(obj);
		
		// On the first request with a loaded inbox, the inbox dialog is deferred to the next
		// "login" event. The delegate is declared before it is assigned so that it can remove
		// itself.
		if(obj.ContainsKey("inbox") && 
		   InboxManager.load_inbox(RtsHash.inbox(obj)) && 
		   is_first_request)
		{
			EventDispatcherDelegate on_login = null;
			on_login = delegate(SimpleEvent e)
			{
				GenericBaseDialog<InboxDialog>.show_dialog(null);
				Config.request_queue.dispatcher.removeEventListener("login", on_login);
			};
			Config.request_queue.dispatcher.addEventListener("login", on_login);
		}
		
		// An account still named "Noname" is renamed to the social profile's first name.
		if(is_first_request && Config.app_user.name == "Noname")
		{
			Config.request_queue.add_queued_command("set_name",
			                                        new Hashtable(){{"name", DORDAVIOSocApi.socApiUser.first_name}, {"first", true}});
		}
		
		if(Config.is_mobile)
		{
			Singleton<IntegrationManager>.Instance.load_data(obj);
		}
		
		// A new player's first response starts the tutorial and returns early. is_first_request is
		// cleared here, so the one-time setup below (chat connect, notifications, IAP consume)
		// does not run until a reset sets the flag again.
		if(is_first_request && obj.ContainsKey("start_tutorial"))
		{
			is_first_request = false;
			TutorialManager.start_tutorial();
			return;
		}
		
		if(obj.ContainsKey("actions")) 
		{
			Singleton<ActionsManager>.Instance.load_data(obj["actions"] as Hashtable);
		} 
		else
			Singleton<ActionsManager>.Instance.refresh();
		
		
		if(is_first_request)
		{
			MonoSingleton<ChatManager>.Instance.connect();
			
			MonoSingleton<GoldsActionManager>.Instance.init();

			Singleton<ActionsManager>.Instance.on_start();

		}
		
		if(is_first_request || obj.ContainsKey("home"))
		{
			PropsManager.check_props();
		}
		
		if(obj.ContainsKey("clan_list"))
		{
			ClanManager.load_clans_all(RtsHash.clan_list(obj));
		}
		
		// If "clan" parses as an int, only the dialogs are closed. Otherwise the clan info is
		// loaded, and when it is the player's own clan, membership is checked. If the clan is
		// deleted or the player is not in Members, the clan is cleared from app_user and a notice
		// is shown.
		if(obj.ContainsKey("clan") && obj.ContainsKey("clan_members"))
		{
			int res;
			if(int.TryParse(obj["clan"].ToString() , out res))
			{
				Config.gui_manager.close_all_dialogs();
			}
			else
			{
				ClanInfoManager.load_clan_info(obj);
				
				Hashtable data_clan = obj["clan"] as Hashtable;
				if(data_clan != null)
				{
					int clan_id = int.Parse(data_clan["id"].ToString());
					if(Config.app_user.clan_id == clan_id)
					{
						ClanInfoBase clan = ClanInfoManager.get_clan_info(clan_id);
						if(!clan.Clan.IsDeleted)
						{
							ClanUserBase clan_user = (!clan.Members.ContainsKey(Config.app_user.user_id)) ? null : clan.Members[Config.app_user.user_id];
							
							if(clan_user == null)
							{
								Config.app_user.clan_id = 0;
								Config.app_user.ClanUser = null;
								
								Config.gui_manager.spawn_notice_text(LanguageManager.get_key("you_were_excluded_from_clan"), Color.yellow);
							}
							else
							{
								Config.app_user.ClanUser.update_info_from_server(clan_user);
							}
						}
						else
						{
							Config.app_user.clan_id = 0;
							Config.app_user.ClanUser = null;
							
							Config.gui_manager.spawn_notice_text(LanguageManager.get_key("you_were_excluded_from_clan"), Color.yellow);
						}
					}
				}
			}
		}
		
		if(obj.ContainsKey("clan_joined"))
		{
			show_clan_joined(obj["clan_joined"].ToString());
		}
		
		// Sound mode 1 is for PvE, 0 for one's own base and 2 for any other user's base.
		if(all_field)
		{
			if(Config.current_user.is_pve_user)
			{
				MonoSingleton<SoundManager>.Instance.set_mode(1);
				PveManager.start_pve(Config.current_user.pve_id);
			}
			else if(Config.is_player_user())
			{
				MonoSingleton<SoundManager>.Instance.set_mode(0);
			}
			else
			{
				MonoSingleton<SoundManager>.Instance.set_mode(2);
			}
			
			ItemsManager.clear_fake_use();
		}
		
		if(obj.ContainsKey("tops_data"))
		{
			TopsManager.recieve_data(obj["tops_data"] as Hashtable);
		}

		GameUpdateManager.refresh(obj);

		if(obj.ContainsKey("revenge_upd"))
		{
			AttackListManager.update_log(obj["revenge_upd"] as Hashtable);
		}

		if(obj.ContainsKey("last_attack"))
		{
			AttackListManager.add_attack_to_list(obj["last_attack"] as Hashtable);
		}
		
		if(obj.ContainsKey("items_cooldown"))
		{
			ItemsCooldownManager.from_json(obj["items_cooldown"] as Hashtable);
		}
		
		if(obj.ContainsKey("bonus_extractors"))
		{
			Config.field.add_friends_extractors_bonuses(int.Parse(obj["bonus_extractors"].ToString()));
		}
		
		if(obj.ContainsKey("daily_gifts"))
		{
			Singleton<DailyGiftsManager>.Instance.load_data(obj["daily_gifts"] as ArrayList);
		}
		
		Singleton<SupportManager>.Instance.loadNetworkResponce(obj);
		MonoSingleton<IAPManager>.Instance.loadNetworkResponce(obj);
		
		if(obj.ContainsKey("clan_update_time"))
		{
			ClanInfoManager.syncronize(Config.app_user.clan_id, int.Parse(obj["clan_update_time"].ToString()));
		}
		
		if(obj.ContainsKey("revenge_attack_cancelled") )
		{
			Config.gui_manager.get_current_dialog().show();
		}
		
		Config.gui_manager.refresh_gui();
	
		QuestManager.refresh();
		
		// Clearing is_first_request is the last step, so every first-request branch above has
		// already run.
		if(is_first_request)
		{
			MonoSingleton<NotificationManager>.Instance.init();
			
			is_first_request = false;
			MonoSingleton<IAPManager>.Instance.ConsumeIfNeeded();
		}
	}
	
	/// <summary>
	/// Builds a snapshot holding the version, the user and the field; the quests, items, upgrades
	/// and pve lists are left empty.
	/// </summary>
	public Hashtable to_json_data()
	{
		Hashtable obj = new Hashtable();
		
		obj["version"] 		= HardConfig.version;
		obj["user"] 		= Config.app_user.to_json_data();
		obj["field"]		= Config.field.to_hash(false);
		obj["quests"]		= new ArrayList();
		obj["items"]		= new ArrayList();
		obj["upgrades"]		= new ArrayList();
		obj["pve"]			= new ArrayList();
		
		return obj;
	}
	
	public void show_levelup(int level)
	{
		Hashtable obj = new Hashtable();
		obj.Add("level" , level);
		
		GenericBaseDialog<LevelupDialog>.show_dialog(obj);
	}
	
	public void show_clan_created(string clan_name)
	{
		Hashtable post_params = new Hashtable();
		post_params.Add("post" , PostsList.POST_CLAN_CREATE);
		post_params.Add("params" , new object[]{clan_name});
		
		WallPostDialog.init_wall_post(post_params);
	}
	
	public void show_clan_joined(string clan_name)
	{
		Hashtable post_params = new Hashtable();
		post_params.Add("post" , PostsList.POST_CLAN_JOIN);
		post_params.Add("params" , new object[]{clan_name});
		
		WallPostDialog.init_wall_post(post_params);
	}
	
	/// <summary>
	/// The tag combines rank and race; for example, rank 3 and race "x" give "rang_3_x". The wall
	/// post dialog opens only when WallPostManager.AddPost returns true.
	/// </summary>
	public void show_rankup(int rank)
	{
		string tag = "rang_" + rank + "_" + Config.app_user.race;
		
		if(WallPostManager.AddPost(PostsList.POST_RANKUP.name, string.Empty))
		{
			Hashtable post_params = new Hashtable();
			post_params.Add("post" , PostsList.POST_RANKUP);
			post_params.Add("tag" , tag);
			post_params.Add("params" , new object[]{LanguageManager.get_key(tag)});
			
			WallPostDialog.init_wall_post(post_params);
		}
	}
	
	/// <summary>
	/// Replays are ignored. The first war tutorial task gets a "war_end" event instead of ending
	/// the attack; every other attack ends two seconds later.
	/// </summary>
	public void end_attack_user_delayed()
	{
		if(Config.mode == StageMode.MODE_REPLAY) return;
		
		if(TutorialManager.is_first_war_task)
		{
			global_dispatcher.dispatchEvent(new SimpleEvent("war_end"));
		}
		else
		{
			Invoke("end_attack_user", 2);
		}
	}
	
	/// <summary>
	/// Runs only while viewing another user. Non-real attacks just return home, and attack_ended
	/// makes sure the result is sent only once. A win means at least 50% destruction or a destroyed
	/// HQ.
	/// </summary>
	public void end_attack_user()
	{
		if(Config.is_player_user()) return;
		
		if(!MonoSingleton<AttackManager>.Instance.is_real_attack)
		{
			return_home();
		
			return;
		}
		
		if(Config.current_user.attack_ended || !is_connected) return;
		
		AttackEvent attack_event = new AttackEvent("attack_end");
		attack_event.defender_hq_level = (int)Config.current_user.hq_level;
		attack_event.destroyed_buildings_number = DestructionManager.destroyed_building_number;
		attack_event.essence_stolen = Mathf.RoundToInt(MonoSingleton<AttackManager>.Instance.stolen_loot);
		attack_event.defending_units_killed = MonoSingleton<AttackManager>.Instance.kills;
		attack_event.stars = DestructionManager.stars;
		
		Config.gui_manager.close_all_dialogs();
		
		Config.current_user.attack_ended = true;
		Config.current_user.attack_time = 0;
		
		int elo_delta = 0;
		int points_delta = 0;

		bool is_win =  DestructionManager.percents >= 50 || DestructionManager.hq_destoyed;
		attack_event.is_win = is_win;
		if(is_win)
		{
			int stars = DestructionManager.stars;
			// Each star is worth a third of elo_win, rounded up, and the total is capped at
			// elo_win. For example, elo_win 20 with 3 stars gives ceil(6.67) = 7, times 3 = 21,
			// capped at 20. A loss uses elo_lose.
			elo_delta = Mathf.CeilToInt((int)Config.current_user.elo_win / 3.0f) * stars;
			elo_delta = elo_delta <= (int)Config.current_user.elo_win ? elo_delta : (int)Config.current_user.elo_win;
			
			points_delta = TournamentManager.get_points_for_pvp(stars);
		}
		else
		{
			elo_delta = (int)Config.current_user.elo_lose;
		}

		// PvE attacks send end_attack_pve and track the mission. Every other attack shows the
		// result dialogs first and attaches the replay when there is one.
		if(Config.current_user.is_pve_user)
		{
			Config.request_queue.add_queued_command("end_attack_pve", new Hashtable()
			                                        {{"level_id", Config.current_user.level_id},
																					{"pve_level", Config.current_user.level_id},
																					{"stolen", Mathf.RoundToInt(MonoSingleton<AttackManager>.Instance.stolen_loot)}, 
																					{"hq", DestructionManager.hq_destoyed ? 1 : 0}, 
																					{"percents", DestructionManager.percents},
					{"user_heroes" , MonoSingleton<AttackManager>.Instance.heroes_by_user(Config.app_user.user_id)}});
			
			MonoSingleton<DORDAVIOStatistics>.Instance.trackMission(is_win? "won" : "failed",Config.current_user.pve_id.ToString());
		}
		else
		{
			show_open_box();
			
			byte[] replay_data = MonoSingleton<ReplayManager>.Instance.get_replay();
			
			// Friend training restores the dead units and used scrolls, and a player in a clan
			// gets fake_attack_used cleared.
			if(Config.mode == StageMode.MODE_FRIEND_TRAINING)
			{
				if(is_win)
				{
					QuestManager.add_event("win_training");
				}
				
				Hashtable data = new Hashtable()
					{{"second_user_id", Config.current_user.user_id}, 
						{"hq", DestructionManager.hq_destoyed ? 1 : 0},
						{"units", MonoSingleton<AttackManager>.Instance.GetAttackedItemsString()}, 
						{"destroyed", DestructionManager.percents}};
				
				if(replay_data != null)
				{
					data["binary"] = replay_data;
				}
				
				Config.request_queue.add_queued_command("end_training_attack", data);
				
				ItemsManager.restore_dead_units(MonoSingleton<AttackManager>.Instance.GetAttackedUnits());
				
				ItemsManager.restore_used_scrolls(MonoSingleton<AttackManager>.Instance.GetUsedScrolls());
				
				if(Config.app_user.has_clan) Config.app_user.ClanUser.fake_attack_used = false;
			}
			else
			{
				Hashtable data = new Hashtable()
					{{"second_user_id", Config.current_user.user_id}, 
						{"hq", DestructionManager.hq_destoyed ? 1 : 0}, 
						{"units", MonoSingleton<AttackManager>.Instance.GetAttackedItemsString()}, 
						{"extractors", MonoSingleton<AttackManager>.Instance.GetExtractorsString()}, 
						{"stolen", Mathf.RoundToInt(MonoSingleton<AttackManager>.Instance.stolen_loot)}, 
						{"player_stolen", MonoSingleton<AttackManager>.Instance.player_stolen},
						{"destroyed", DestructionManager.percents},
						{"user_heroes" , MonoSingleton<AttackManager>.Instance.heroes_by_user(Config.app_user.user_id)},
						{"second_user_heroes" , MonoSingleton<AttackManager>.Instance.heroes_by_user(Config.current_user.user_id)},
						{"second_user_chargable_items" , ChargeManager.GetChargableItemsString()},
						{"loot_save" , MonoSingleton<AttackManager>.Instance.loot_saved},
						{"save_id" , MonoSingleton<AttackManager>.Instance.stash_id},
						{"log_id" , MonoSingleton<AttackManager>.Instance.current_revenge_id}};
				
				if(replay_data != null)
				{
					data["binary"] = replay_data;
				}
				
				StatisticsManager.track_user_pvp_battle();
				
				Config.request_queue.add_queued_command("end_attack", data);
				
				TournamentManager.add_user_value("money", Mathf.RoundToInt(MonoSingleton<AttackManager>.Instance.stolen_loot));
				if(is_win)
				{
					TournamentManager.add_user_value("rating", elo_delta);
					TournamentManager.add_user_value("win", 1);
					TournamentManager.add_user_value("points", points_delta);
					QuestManager.add_event("win");
					QuestManager.add_event("od_pvp");
		     	}
				
				QuestManager.add_event("steal", "", (int)MonoSingleton<AttackManager>.Instance.stolen_loot);
				QuestManager.add_event("kill", "", MonoSingleton<AttackManager>.Instance.kills);
				QuestManager.add_event("destroy", "wall", DestructionManager.walls);
				
				if(DestructionManager.hq_destoyed)
				{
					QuestManager.add_event("destroy", "hq");
				}

				Config.app_user.pvp_battles_number += 1;
				
				attack_event.is_pvp = true;
			}
			
			Config.current_user.attack_time = 0;
			// Setting view_time to int.MaxValue is the last change to current_user before the
			// attack event is dispatched.
			Config.current_user.view_time = int.MaxValue;
		}
	
		global_dispatcher.dispatchEvent(attack_event);
		
		if(Config.is_dev)
		{
			MonoSingleton<AttackManager>.Instance.print_attack_stats();
		}
		
		// The field is cleared only after the attack event is dispatched, so listeners can still
		// read the battle state.
		Config.field.clear_field();
		
		MonoSingleton<BuffManager>.Instance.remove_attack_buffs ();
	}

	/// <summary>
	/// When something dropped, the box dialog opens first and the win dialog follows from its
	/// on_close handler.
	/// </summary>
	public void show_open_box()
	{
		if(DropManager.droped)
		{
			Hashtable data_box = new Hashtable();
			data_box.Add("on_close" , new SimpleDelegate(show_win_dialog));
			GenericBaseDialog<OpenBoxDialog>.show_dialog(data_box);
		}
		else
		{
			show_win_dialog();
		}
	}
	
	/// <summary>
	/// Recomputes stars from percents and the HQ state. 70% without the HQ gives 1, 60% with the HQ
	/// gives 2, 100% without the HQ gives 2 (1+0+1), and 100% with the HQ gives 3. Elo uses the
	/// same formula as end_attack_user.
	/// </summary>
	public void show_win_dialog()
	{
		if(!Config.is_connected || Config.is_player_user()) return;
		
		bool win = DestructionManager.percents >= 50 || DestructionManager.hq_destoyed;
		
		int elo_delta = 0;
		int stars = 0;
		int points_delta = 0;
		
		if(win)
		{
			float percents = DestructionManager.percents;
			stars = (((percents >= 50) || DestructionManager.hq_destoyed)? 1 : 0) + (((percents >= 50) && DestructionManager.hq_destoyed)? 1 : 0) + (((percents >= 100)) ? 1 : 0);
			
			elo_delta = Mathf.CeilToInt((int)Config.current_user.elo_win / 3.0f) * stars;
			elo_delta = elo_delta <= (int)Config.current_user.elo_win ? elo_delta : (int)Config.current_user.elo_win;
			
			points_delta = TournamentManager.get_points_for_pvp(stars);
		}
		else
		{
			elo_delta = (int)Config.current_user.elo_lose;
		}
		
		// Hero experience is granted only for a win; it comes from CostsManager and is based on
		// the defender's HQ level and the stars.
		int exp = win ? CostsManager.get_hero_exp_for_pvp((int)Config.current_user.hq_level, stars) : 0;
		
		Hashtable data_win = new Hashtable();
		data_win.Add("win" , win);
		data_win.Add("damage" , DestructionManager.percents);
		data_win.Add("resources" , Mathf.RoundToInt(MonoSingleton<AttackManager>.Instance.stolen_loot));
		data_win.Add("elo" , elo_delta);
		data_win.Add("exp" , exp);
		data_win.Add("points" , points_delta);
		
		GenericBaseDialog<WinDialog>.show_dialog(data_win);
	}
	
	/// <summary>
	/// Resets the time scale and unloads assets, closes the load screen, and runs the field
	/// teardown and request one second later.
	/// </summary>
	public void return_home()
	{
		Time.timeScale = 1;
		ResourcesManager.unload_unused_assets();
		
		Invoke("process_return_home" , 1);
		load_screen.close();
	}
	
	/// <summary>
	/// After a PvE or PvP battle, hooks are added on the load screen: a hero heal check when it
	/// starts opening and, for mobile PvP, a rating prompt when it finishes.
	/// </summary>
	private void process_return_home()
	{
		Config.field.clear_field();
		
		Config.safe_zone_manager.hide();
		
		MonoSingleton<EffectsManager>.Instance.clear_effects();
		
		if(Config.mode == StageMode.MODE_PVE_BATTLE || Config.mode == StageMode.MODE_PVP_BATTLE)
		{
			load_screen.on_open_start += check_hero_need_heal;
			
			if(Config.is_mobile && Config.mode == StageMode.MODE_PVP_BATTLE)
			{
				load_screen.on_open_finish += check_rating_dialog;
			}
		}

		Config.mode = StageMode.MODE_RETURNING_HOME;
		Config.request_queue.add_queued_command("return_home", null);
	}

	/// <summary>
	/// Removes itself from both events, since it may have been registered on either. Only the first
	/// upgradable hero is considered. Its upgrade tutorial starts when the tutorial flag bit is
	/// unset; otherwise, while a tutorial is active, the check runs again after that tutorial ends.
	/// </summary>
	private void check_level_up()
	{
		load_screen.on_open_start -= check_level_up;
		TutorialManager.on_tutorial_ended -= check_level_up;
		
		var heroes = HeroesManager.user_heroes();
		foreach(HeroItem hero in heroes)
		{
			if(hero.CanUpgrade)
			{
				if((Config.app_user.tutorial_flag & SharedConfig.tutorial_lvl_up_hero_flag) == 0)
				{
					TutorialManager.start_single_task(new HeroLvlUpTask(hero));
				}
				else if(TutorialManager.tutorial_active)
				{
					TutorialManager.on_tutorial_ended += check_hero_lvlup_after_tutorial;
				}
				break;
			}
		}
	}

	private void check_hero_lvlup_after_tutorial()
	{
		TutorialManager.on_tutorial_ended -= check_hero_lvlup_after_tutorial;
		check_level_up();
	}

	/// <summary>
	/// Heroes that need healing start the heal task one second later, if its tutorial flag bit is
	/// unset. In every other case the hero level-up check runs instead.
	/// </summary>
	private void check_hero_need_heal()
	{
		load_screen.on_open_start -= check_hero_need_heal;
		
		if(HeroesManager.heroes_need_heal() && 
		   (Config.app_user.tutorial_flag & SharedConfig.tutorial_heal_hero_flag) == 0)
		{
			Invoke("start_hero_heal_task", 1);
		}
		else
		{
			check_level_up();
		}
	}
	
	private void check_rating_dialog()
	{
		load_screen.on_open_finish -= check_rating_dialog;
		RateGameDialog.check_and_show();
	}

	/// <summary>
	/// Once the heal task's tutorial ends, the level-up check runs.
	/// </summary>
	private void start_hero_heal_task()
	{
		TutorialManager.start_single_task(new HeroHealTask());
		TutorialManager.on_tutorial_ended += check_level_up;
	}
	
	/// <summary>
	/// The search cost is indexed by HQ level minus one, so HQ 1 uses search_costs[0]. If money is
	/// short, the shortfall (cost minus money) is shown in NoMoneyDialog.
	/// </summary>
	public void fake_pvp()
	{
		int cost = SharedConfig.search_costs[(int)Config.app_user.hq_level - 1];
		
		if((long)Config.app_user.money >= cost)
		{
			MonoSingleton<AttackManager>.Instance.reset_attack();
			Config.gui_manager.attack_units_panel.clear_inventory();
			
			Config.mode = StageMode.MODE_PVP_PREVIEW;
			Invoke("process_fake_pvp" , 1);
			
			Config.gui_manager.attack_units_panel.Reposition();
			
			Config.scene.load_screen.close();
		}
		else
		{
			Hashtable data_no_money = new Hashtable();
			data_no_money.Add("money" , cost - (long)Config.app_user.money);
			
			GenericBaseDialog<NoMoneyDialog>.show_dialog(data_no_money);
		}
	}
	
	private void process_fake_pvp()
	{
		Config.request_queue.add_queued_command("get_fake_pvp_user");
	}
	
	public void random_user()
	{
		int cost = SharedConfig.search_costs[(int)Config.app_user.hq_level - 1];
		
		if((long)Config.app_user.money >= cost)
		{
			MonoSingleton<AttackManager>.Instance.reset_attack();
			Config.gui_manager.attack_units_panel.clear_inventory();
			
			Config.mode = StageMode.MODE_PVP_PREVIEW;
			Invoke("process_random_user" , 1);
			
			Config.gui_manager.attack_units_panel.Reposition();
			
			Config.scene.load_screen.close();
		}
		else
		{
			Hashtable data_no_money = new Hashtable();
			data_no_money.Add("money" , cost - (long)Config.app_user.money);
			
			GenericBaseDialog<NoMoneyDialog>.show_dialog(data_no_money);
		}
	}
	
	/// <summary>
	/// Works only in dev builds. The request is sent one second later and the mode is set
	/// afterwards.
	/// </summary>
	public void attack_user(string id)
	{
		if(!Config.is_dev) return;
		
		Config.gui_manager.attack_units_panel.clear_inventory();
		
		Config.scene.load_screen.close();
		
		_user_to_view = id;
		Invoke("process_attack_user" , 1);
	}
	
	private void process_attack_user()
	{
		Config.request_queue.add_queued_command("attack_user", new Hashtable() {{"attack_user_id", _user_to_view}});
		Config.mode = StageMode.MODE_PVP_PREVIEW;
	}
	
	public void view_user(string id)
	{
		Config.scene.load_screen.close();
		
		_user_to_view = id;
		Invoke("process_view_user" , 1);
	}
	
	/// <summary>
	/// The friend check decides both the is_friend flag in the request and whether the mode becomes
	/// friend view or user view.
	/// </summary>
	private void process_view_user()
	{
		bool is_friend = FriendsAllList.issetFriendByUserDBId(_user_to_view);
		
		Config.gui_manager.attack_units_panel.view_user_mode();
		Config.request_queue.add_queued_command("view_user", new Hashtable() {{"view_user_id", _user_to_view}, {"is_friend", is_friend}});
		Config.mode = is_friend ? StageMode.MODE_FRIEND_VIEW : StageMode.MODE_USER_VIEW;
	}
	
	/// <summary>
	/// Unlike the other navigation helpers, this one queues the request immediately with no delay.
	/// </summary>
	public void load_pve_user(int level_id)
	{
		Config.mode = StageMode.MODE_PVE_PREVIEW;
		Config.request_queue.add_queued_command("get_pve_user", new Hashtable() {{"level_id", level_id}});
		Config.gui_manager.attack_units_panel.Reposition();
	}

	private void process_random_user()
	{
		Config.request_queue.add_queued_command("get_random_user");
	}
	
	/// <summary>
	/// Both helpers do nothing while IsManualOpenLoadScreen is true. Opening the load screen also
	/// checks for league changes.
	/// </summary>
	private void open_load_screen()
	{
		if(!IsManualOpenLoadScreen && load_screen != null)
		{
			load_screen.open();
			Config.app_user.check_league_changes();
		}
	}
	
	private void close_load_screen()
	{
		if(!IsManualOpenLoadScreen)
		{
			load_screen.close();
		}
	}

	/// <summary>
	/// Returns false only when no non-support units remain and no hero is ready to attack.
	/// </summary>
	public bool check_user_attack_units()
	{
		if(ItemsManager.units_count() - ItemsManager.support_units_count <= 0 && !HeroesManager.heroes_ready_to_attack())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// After one second, tracks the current post-tutorial minute every 60 seconds for as long as
	/// is_after_tutorial_time stays true.
	/// </summary>
	public IEnumerator track_user_in_game()
	{
		yield return new WaitForSeconds(1.0f);
		while (TutorialManager.is_after_tutorial_time)
		{
			StatisticsManager.track_in_game_at_minute(TutorialManager.after_tutorial_minute);
			yield return new WaitForSeconds(60.0f);
		}
	}

	/// <summary>
	/// Marks the session disconnected, resets the managers and the seed, then lets the base class
	/// restart the game.
	/// </summary>
	public override void restart_game()
	{
		is_connected = false;
		reset_managers();
		Config.reward_manager.seed = 0;
		RtsDebug.Log("APP", "restart");
		base.restart_game();
	}

	/// <summary>
	/// Clears the stored credentials and statistics before restarting, so the next login starts
	/// without the saved user id and auth key.
	/// </summary>
	public void new_account()
	{
		SettingsManager.user_id = string.Empty ;
		SettingsManager.auth_key = string.Empty;
		StatisticsManager.reset();
		restart_game();
	}

	/// <summary>
	/// On mobile the alert's button runs update_game_mobile. Elsewhere the alert has neither an OK
	/// nor a close button.
	/// </summary>
	private void version_error()
	{
		if(Config.is_mobile)
		{
			Hashtable data_no_version = new Hashtable();
			data_no_version.Add("title" , LanguageManager.get_key("game_updated_title"));
			data_no_version.Add("text" , LanguageManager.get_key("game_updated_text_mobile"));
			data_no_version.Add("on_ok" , new SimpleDelegate(update_game_mobile));
			data_no_version.Add("ok_label" , LanguageManager.get_key("game_updated_button_mobile"));
			data_no_version.Add("no_close" , true);
			GenericBaseDialog<AlertDialog>.show_dialog(data_no_version);
		}
		else
		{
			Hashtable data_no_version = new Hashtable();
			data_no_version.Add("title" , LanguageManager.get_key("game_updated_title"));
			data_no_version.Add("text" , LanguageManager.get_key("game_updated_text"));
			data_no_version.Add("no_ok" , true);
			data_no_version.Add("no_close" , true);
			GenericBaseDialog<AlertDialog>.show_dialog(data_no_version);
		}
	}
	
	/// <summary>
	/// Tears down the session and shows the update alert again before opening the app URL, so the
	/// game stays blocked behind it.
	/// </summary>
	private void  update_game_mobile()
	{
		disconnect();
		version_error();
		
		Application.OpenURL(SharedConfig.app_url);
	}
	
    void OnApplicationPause(bool pauseStatus)
    {
        // The clock-check baseline is reset on both pause and resume, so time spent paused never
        // counts as drift in FixedUpdate.
        olddt3 = DateTime.Now;
        oldTick3 = Environment.TickCount;
        oldTime = Time.realtimeSinceStartup;
		
		if(!Config.is_connected) return;
		
        if (!pauseStatus)
        {
			// On resume, update_server_time adds the wall-clock time spent paused to _server_time
			// before the sleep length is checked.
			update_server_time();
			check_game_after_pause();
        }
        else
        {
			RtsDebug.Log("Scene", "paused");
			_sleep_timer = server_time;
		}
    }

	/// <summary>
	/// The restart limit depends on the state: service mode, battle mode or normal. Tutorials never
	/// restart. For example, with a limit of 600, a pause at 1000 and a resume at 1700 gives 700,
	/// which is above 600, so the game restarts.
	/// </summary>
	private void check_game_after_pause()
	{
		if(TutorialManager.tutorial_active) return;
		
		int sleep_limit;
		
		if(_service_mode)
		{
			sleep_limit = SharedConfig.restart_timer_services;
		}
		else if(Config.is_battle_mode())
		{
			sleep_limit = SharedConfig.restart_timer_battles;
		}
		else
		{
			sleep_limit = SharedConfig.restart_timer_normal;
		}
		
		RtsDebug.Log("Scene", "unpaused in " + Mathf.Abs(server_time - _sleep_timer) + "s");
		
		if(Mathf.Abs(server_time - _sleep_timer) > sleep_limit)
		{
			restart_game();
		}
	}
	
	
	public void service_mode(bool flag)
	{
		_service_mode = flag;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		Config.scene = null;
	}

	#region MEMORY_WARNING
	
	/// <summary>
	/// Clears the resource cache, releases inactive draw calls and unloads unused assets.
	/// </summary>
	public void received_memory_warning(string error)
	{
		Debug.Log("Clearing resources and unloading unused assets");
		
		ResourcesManager.clear_all();
		UIDrawCall.ReleaseInactive();
		Resources.UnloadUnusedAssets();
	}
	
	#endregion
	
	public void reset_sleep_timer()
	{
		_sleep_timer = server_time;
	}

	/// <summary>
	/// Counts every request, starting at 1; disconnect and restart_game in this class do not reset
	/// it.
	/// </summary>
	private int cmd_counter;
	/// <summary>
	/// Stamps each request with the counter, reward seed, server time, experience and money, then
	/// lets the social API and statistics add their own fields.
	/// </summary>
	public override void add_additional_request_data(Hashtable data)
	{
		data["cmd_counter"] = ++cmd_counter;
		data["seed"] = Config.reward_manager.seed;
		data["tm"] = Config.scene.server_time;
		data["user_exp"] = Config.app_user.exp;
		data["user_money"] = Config.app_user.money;
		
		DORDAVIOSocApi.api.addRequestParams(data);
		StatisticsManager.add_statistics_debug_info(data);
	}

	/// <summary>
	/// Turbo requests carry only the seed.
	/// </summary>
	public override void add_additional_turbo_request_data(Hashtable data)
	{
		data["seed"] = Config.reward_manager.seed;
	}
	
	/// <summary>
	/// A lost connection shows the offline dialog with run_timer set to true.
	/// </summary>
	public override void on_connection_lost()
	{
		disconnect(LanguageManager.get_key("connection_error_title"),
			LanguageManager.get_key("connection_error_text"),
			LanguageManager.get_key("connection_error_button"),
			true);
	}
}
