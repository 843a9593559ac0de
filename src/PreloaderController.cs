/*
 * Drives the preloader scene's startup chain: after a short delay it reads game data, then
 * configures the request queue and starts bundle progress, then initialises the social API from
 * flashvars, which come from the host page in iframe builds and are built locally otherwise. Once
 * the API reports ready it queues a check_user request. The response handler stores auth data,
 * flags new users and sets is_connected, which the progress component waits on before loading the
 * main scene. A static instance lets that component report percentages back, and a connection-lost
 * dialog can retry check_user.
 */
using UnityEngine;
using System.Collections;
using socialapi;
using System;

public class PreloaderController : BaseScene
{
	public static PreloaderController instance;
	public GameObject tips;
	public GameObject story;
	public UIButtonMessage andoid_btn;
	public UIButtonMessage ios_btn;
	public UILabel story_text;
	public UILabel memory_warning; 
	public Shader[] shaders;
	public UnityEngine.Object[] objects_to_load;
	public PreloaderProgress progess;
    public bool is_connected;

	private int max_detailed_progress_track = 100;
	private int step_detailed_progress_track = 10;
	private bool _api_inited;
	private int last_detailed_progress_track = 0;
	/// <summary>
	/// Set from a server response that says the user does not exist; it gates tutorial tracking and
	/// detailed percentage recording.
	/// </summary>
	private bool _new_user;
	
	protected override void Awake ()
	{
		base.Awake ();
		Singleton<LogManager>.Instance.init ();
		MonoSingleton<DataParser>.Instance.init_hard_lang ();
	}

	private void Start ()
	{
		int ram = SystemInfo.systemMemorySize;
		// A reported size of zero or less counts as unknown, so only devices reporting 1 to 519 MB
		// see the warning.
		if (ram > 0 && ram < 520) {
			memory_warning.text  = LanguageManager.get_key("low_memory_warning");
			memory_warning.gameObject.SetActive(true);
		}

		ErrorManager.Instance.init (PrealoderGUI.Instance.dialog_container);
		Config.session_id = System.Guid.NewGuid ().ToString ();
		instance = this;
		this.tips.SetActive (false);
		this.story.SetActive (false);

		LogManager.Instance.addDeviceInfo ();
		// The rest of setup runs 0.4 seconds later through Invoke, which calls post_init by its
		// name string, so renaming that method breaks startup.
		base.Invoke ("post_init", 0.4f);

	}

	private void post_init ()
	{
		// Data reading is asynchronous and data_inited continues the chain when it completes,
		// while statistics init and start tracking run right away.
		DataParser.Instance.read (new SimpleDelegate (data_inited));
		
		StatisticsManager.init_statistics ();
		track_start ();
	}

	private void data_inited()
	{
		// Servers and listener are set here, before init_api runs, so the queue is configured by
		// the time on_api_inited queues check_user.
		Config.request_queue.set_servers (SharedConfig.servers);
		Config.request_queue.set_listener (this);
		if (Config.is_mobile) {
			SettingsManager.init_settings ();
		}
		// Starts bundle loading; PreloaderProgress.Update waits on it and on is_connected before
		// loading the main scene.
		this.progess.init ();
		base.Invoke ("init_api", 0.1f);
	}

	private void go_ios(){
		socialapi.DORDAVIOSocApi.go_url (SharedConfig.ios_game_url);
	}

	private void go_android(){
		socialapi.DORDAVIOSocApi.go_url (SharedConfig.android_game_url);
	}

	private void track_start ()
	{
		// A stored installed value of 0, which is also the default when the key is missing, marks
		// this run as a fresh install.
		Config.install = SettingsManager.read_int ("installed", 0) == 0;
		StatisticsManager.track_app_start (Config.install);
	}

	public void init_api ()
	{
        MonoSingleton<IAPManager>.Instance.Init();
		Debug.Log ("INIT API " + HardConfig.social_network);
		Debug.Log (LanguageManager.current_locale);
		Debug.Log ("Language init");
		// In iframe builds the host page's SendFlashvarsToPlayer function is called with this
		// object's hierarchy path; other builds pass set_flashvars a JSON object holding only the
		// network name.
		if ((HardConfig.social_network == "iframe")) {
			Application.ExternalCall ("SendFlashvarsToPlayer", new object[] { ComponentEtension.GetPath (transform) });
		} else {
			Hashtable flashvars = new Hashtable ();
			flashvars.Add ("network", HardConfig.social_network);
			set_flashvars (flashvars.toJson ());
		}
	}

	protected override void start_process_response (Hashtable data)
    {
        // When auth data is present, it is saved to the social API and used as the statistics user
        // id before the rest of the response is read.
        if (data.ContainsKey("auth_data"))
        {
            var auth_data = data["auth_data"] as Hashtable;
            DORDAVIOSocApi.api.saveAuthData(auth_data["user_id"].ToString(), auth_data["auth_key"].ToString());
            StatisticsManager.update_user_id(auth_data["user_id"].ToString());
        }

		// Only an explicit false marks a new user; a missing key leaves the flag as it was.
		if (data.ContainsKey ("user_exists") && !(bool)data ["user_exists"]) {
			_new_user = true;
		} 

        // Tutorial start is tracked only on the first response for a new user, and such a response
        // must carry a boolean first_run for the cast to succeed.
        if (!this.is_connected && _new_user)
        {
			StatisticsManager.track_tutorial_step ("Step 1 (preloader_start)");
			Config.first_run = (bool)data ["first_run"];
            StatisticsManager.track_tutorial_step_detailed("Game Started New");
        }

        // Set before end_process_response so PreloaderProgress and recheck_user see the connection
        // as established.
        this.is_connected = true;
		end_process_response ();
	}

	public void track_detailed_percents (int percents)
	{
		// The method only records the value; with last at 40, a call with 35 is ignored and one
		// with 55 stores 55, provided the user is new and statistics are ready.
		if (should_track_detailed_percents(percents)) {
			last_detailed_progress_track = percents;
		}
	}
	
	private bool should_track_detailed_percents (int percents)
	{
		// All four must hold: new user, a strictly higher percentage, the last value still under
		// max_detailed_progress_track, and statistics initialised.
		return (_new_user  && last_detailed_progress_track < percents && last_detailed_progress_track < max_detailed_progress_track && StatisticsManager.is_inited);
	}

	public void mode_story ()
	{
		this.tips.SetActive (false);
		this.story.SetActive (true);
		this.story_text.text = LanguageManager.get_key ("story_text");
	}

	public void mode_tips ()
	{
		this.tips.SetActive (true);
		this.story.SetActive (false);
	}

	public void set_flashvars (string json_vars)
	{
		Hashtable vars = MiniJsonExtensions.hashtableFromJson (json_vars);
		// The flag is compared as text, so only a value that renders as false switches to the
		// story panel.
		if (vars.ContainsKey ("user_exists") && vars["user_exists"].ToString () == "false") {
			this.mode_story();
		} else {
			this.mode_tips();
		}
		// Listeners are added before init so that either outcome event is caught.
		DORDAVIOSocApi.GLOBAL_DISPATCHER.addEventListener (NetworkEvent.INIT_OK, new EventDispatcherDelegate (this.on_api_inited));
		DORDAVIOSocApi.GLOBAL_DISPATCHER.addEventListener (NetworkEvent.INIT_FAIL, new EventDispatcherDelegate (this.on_api_init_fail));
		DORDAVIOSocApi.init (vars);
	}
	
	private void on_api_init_fail (SimpleEvent ev)
	{
		DORDAVIOSocApi.GLOBAL_DISPATCHER.removeEventListener (NetworkEvent.INIT_OK, new EventDispatcherDelegate (this.on_api_inited));
		DORDAVIOSocApi.GLOBAL_DISPATCHER.removeEventListener (NetworkEvent.INIT_FAIL, new EventDispatcherDelegate (this.on_api_init_fail));
		DORDAVIOSocApi.reload_game ();
	}

	private void on_api_inited (SimpleEvent ev)
	{
		this._api_inited = true;
		// The network id becomes the viewer id, which UserPopup compares against to refuse a popup
		// for the player's own id.
		Config.viewer_id = DORDAVIOSocApi.api.getUserNetworkId ();
		StatisticsManager.update_user_id (Config.viewer_id);
		DORDAVIOSocApi.GLOBAL_DISPATCHER.removeEventListener (NetworkEvent.INIT_OK, new EventDispatcherDelegate (this.on_api_inited));
		DORDAVIOSocApi.GLOBAL_DISPATCHER.removeEventListener (NetworkEvent.INIT_FAIL, new EventDispatcherDelegate (this.on_api_init_fail));
		check_user ();
	}

	public void check_user ()
	{
		Config.request_queue.add_queued_command ("check_user");
	}

	public void recheck_user()
    {
		// There is nothing to retry once connected, and check_user is only sent after the API has
		// initialised.
		if (is_connected || !_api_inited) {
			return;
		}
		bool has_command = false;
        // Scans pending queue commands named check_user and queues a new one only if none is
        // waiting, so repeated reconnects add no duplicates.
        Config.request_queue.with_commands ("check_user", delegate(RequestData r) {
			has_command = true;
		});
		if (!has_command) {
			check_user ();
		}
	}

	public override void OnDestroy ()
	{
		// Clears the static reference that PreloaderProgress calls into every frame.
		instance = null;
		base.OnDestroy ();
	}


	public void set_ios_url_param (string _param)
	{
		RtsDebug.Log("URL SCHEME", _param);
		Config.IOS_URL_PARAM = _param;
	}



	public override void on_connection_lost ()
	{
		Transform dialog = PrealoderGUI.Instance.dialog_container;
		Hashtable d = new Hashtable();
		d.Add("title", LanguageManager.get_key("connection_error_title"));
		d.Add("text", LanguageManager.get_key("preloader_connection_error_text"));
		d.Add("button_text", LanguageManager.get_key("preloader_connection_error_button"));
		// The dialog's reconnect action is recheck_user, which re-queues check_user only when it
		// is still needed.
		d.Add("on_reconnect", new SimpleDelegate(recheck_user));
		d.Add("run_time", true);
		PreloaderOfflineDialog.show_dialog(dialog, d, true);
	}
}
