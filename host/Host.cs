// The program's start: builds the two scenes' root objects with the game's own classes and runs the frame loop.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Host
{
	public const int SERVER_PORT = 18080;
	public const int CHAT_PORT = 18081;
	const float MAX_STEP = 0.1f;
	// the frames a swipe or a drag moves the pointer over
	const int STEPS = 10;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double last_frame;

	// the data package folder: data/ of the repository
	public static string find_data_folder()
	{
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, "data", "objects.json")))
				return Path.Combine(dir.FullName, "data");
		throw new DirectoryNotFoundException("data/");
	}

	// starts the server stand-in, points the engine at it and loads the preloader
	public static GameServer.Server start(string data_folder, string prefs_folder)
	{
		var server = new GameServer.Server(data_folder, SERVER_PORT, CHAT_PORT);
		// GAME_HOST_SERVER_DELAY: the server stand-in starts that many seconds late, or "never" (the offline start)
		var delay = Environment.GetEnvironmentVariable("GAME_HOST_SERVER_DELAY");
		if (string.IsNullOrEmpty(delay)) server.Start();
		else if (delay != "never")
			new Thread(() => {
				Thread.Sleep((int)(float.Parse(delay, System.Globalization.CultureInfo.InvariantCulture) * 1000));
				try { server.Start(); } catch (Exception e) { Console.Error.WriteLine("server: " + e.Message); }
			}) { IsBackground = true }.Start();
		EngineHost.Reset();
		// a start in a process that ran the game before (the tests' fixtures): no listener of the old scenes is left
		// on the social API's static dispatcher, as in a new process (a stale one would take the new scene's INIT_OK)
		socialapi.DORDAVIOSocApi.GLOBAL_DISPATCHER.clear();
		// and no shop department of the old start's data: the data parser adds each class to them again (a unit
		// listed twice in the donate dialog counts each donation twice)
		ObjectsList.departments.Clear();
		EngineHost.HostMap["sb.gameserver.example"] = "127.0.0.1:" + SERVER_PORT;
		EngineHost.PrefsFolder = prefs_folder;
		EngineHost.ResourcesFolder = Path.Combine(data_folder, "Resources");
		EngineHost.SetScreen(1280, 720);
		EngineHost.RegisterScene(0, build_preloader);
		EngineHost.RegisterScene(1, build_main);
		Application.LoadLevel(0);
		last_frame = clock.Elapsed.TotalSeconds;
		return server;
	}

	// scene 0: the preloader fetches the data package, checks the user and loads scene 1
	static void build_preloader()
	{
		var root = EngineHost.SceneObject("Preloader");
		root.AddComponent<RequestQueue>();
		root.AddComponent<PreloaderController>();
	}

	// scene 1: the main scene logs in and loads the base on the field
	static void build_main()
	{
		EngineHost.SceneObject("temp");
		EngineHost.SceneObject("objects");
		var camera = EngineHost.SceneObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		var camera_manager = EngineHost.SceneObject("Cameras").AddComponent<CameraManager>();
		camera_manager.cameras = new[] { camera.AddComponent<CameraController>() };
		EngineHost.SceneObject("A*").AddComponent<AstarPath>();
		// the ground the field's taps land on
		var ground = EngineHost.SceneObject("Ground");
		ground.layer = Config.FIELD_LAYER;
		var size = HardConfig.field_width * Config.CELL_SIZE;
		var box = ground.AddComponent<BoxCollider>();
		box.center = new Vector3(size / 2f, 0, size / 2f);
		box.size = new Vector3(size, 0.1f, size);
		var scene = EngineHost.SceneObject("Scene");
		scene.AddComponent<Scene>();
		scene.AddComponent<RtsRequestQueue>();
		var gui = EngineHost.SceneObject("GUI");
		gui.AddComponent<UIRoot>();
		var gui_manager = gui.AddComponent<GuiManager>();
		hide_other_modes_panels(gui_manager);
		wire_chat_arrow(gui_manager.chat_panel);
		// the one pop-up of actions on another player (visit, clan), a part of the GUI that the game finds by itself
		var user_popup = EngineHost.SceneObject("user_popup");
		user_popup.transform.SetParent(gui.transform, false);
		user_popup.AddComponent<BoxCollider>();
		user_popup.AddComponent<UserPopup>();
		// the scene's tooltip, which the UI's tooltips show and hide
		var tooltip = EngineHost.SceneObject("Tooltip");
		tooltip.transform.parent = gui.transform;
		tooltip.AddComponent<Tooltip>();
		EngineHost.SceneObject("GUI3D").AddComponent<Gui3DManager>();
		EngineHost.SceneObject("Field").AddComponent<Field>();
		var managers = EngineHost.SceneObject("Managers");
		managers.AddComponent<ImageLoadManager>();
		managers.AddComponent<WallManager>();
		var shadows = EngineHost.SceneObject("Shadows");
		shadows.AddComponent<MeshRenderer>();
		shadows.AddComponent<BuildingShadowManager>();
		var substrates = EngineHost.SceneObject("Substrates");
		substrates.AddComponent<MeshRenderer>();
		substrates.AddComponent<BuildingSubstrateManager>();
		managers.AddComponent<SafeZoneManager>();
	}

	// as the main scene holds them: the deploy panels inside the deploy container, and the panels of the
	// other modes (attack, deploy, replay, editor) hidden; the mode switch (GuiManager.refresh_mode) shows them
	static void hide_other_modes_panels(GuiManager gui)
	{
		gui.deploy_units_panel.transform.parent = gui.deploy_conteiner.transform;
		gui.deploy_right_panel.transform.parent = gui.deploy_conteiner.transform;
		foreach (var panel in new GameObject[] { gui.attack_player_panel.gameObject, gui.attack_units_panel.gameObject,
			gui.attack_rb_panel.gameObject, gui.attack_bottom_panel.gameObject, gui.attack_top_panel.gameObject,
			gui.deploy_conteiner, gui.replay_panel.gameObject, gui.editor_panel.gameObject })
			panel.SetActive(false);
		// the tutorial's skip button, which a tutorial task shows
		gui.resources_panel.skip_tutorials_bt.gameObject.SetActive(false);
	}

	// the chat's arrow as the main scene holds it (the code wires it nowhere): a tap toggles the chat, a press
	// starts a swipe and the release ends it; the chat is closed at x 16 (NewChatPanel's chat_start_pos)
	static void wire_chat_arrow(NewChatPanel chat)
	{
		chat.btn_toggle_chat.target = chat.gameObject;
		chat.btn_toggle_chat.functionName = "on_toggle_chat";
		foreach (var trigger in new[] { UIButtonMessage.Trigger.OnPress, UIButtonMessage.Trigger.OnRelease })
		{
			var message = chat.btn_toggle_chat.gameObject.AddComponent<UIButtonMessage>();
			message.target = chat.gameObject;
			message.functionName = trigger == UIButtonMessage.Trigger.OnPress ? "on_swipe_chat" : "on_release_swipe";
			message.trigger = trigger;
		}
		chat.anchor.localPosition = new Vector3(16f, 0f, 0f);
	}

	public static bool home_base_loaded
	{
		get { return Config.scene != null && Config.scene.is_connected && Config.field != null && !Config.field.is_loading && Config.field._id_to_object.Count > 0; }
	}

	// a dialog is open (an answer of the server, the preloader's offline dialog): the start stops there
	public static bool dialog_shown
	{
		get { return EngineHost.AllObjects.Any(o => o.activeInHierarchy && (o.GetComponents<BaseDialog>().Length > 0 || o.GetComponents<PreloaderOfflineDialog>().Length > 0)); }
	}

	// runs frames at the real clock's pace, so the server's answers and the game's timers agree
	public static void frame()
	{
		Thread.Sleep(5);
		var now = clock.Elapsed.TotalSeconds;
		EngineHost.Frame(Math.Min(MAX_STEP, (float)(now - last_frame)));
		last_frame = now;
	}

	public static void run_for(float seconds)
	{
		var end = clock.Elapsed.TotalSeconds + seconds;
		while (clock.Elapsed.TotalSeconds < end && !EngineHost.QuitRequested) frame();
	}

	// the game's time passes without waiting for the clock (frames of the longest step; the real time keeps the clock's)
	public static void pass_time(float seconds)
	{
		for (var t = 0f; t < seconds && !EngineHost.QuitRequested; t += MAX_STEP) EngineHost.Frame(MAX_STEP);
		last_frame = clock.Elapsed.TotalSeconds;
	}

	public static bool run_until(Func<bool> done, float seconds)
	{
		var end = clock.Elapsed.TotalSeconds + seconds;
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > end || EngineHost.QuitRequested) return false;
			frame();
		}
		return true;
	}

	public static GameObject find(string path)
	{
		// PATH@TEXT: the one whose parent holds a label TEXT, as for the quest panel's slots, which show their quests in no fixed order
		var at = path.IndexOf('@');
		var text = at < 0 ? null : path.Substring(at + 1);
		if (at >= 0) path = path.Substring(0, at);
		// a * stands for any name in a path, as for the rows the game names by the time they show (a battle's age)
		var pattern = new System.Text.RegularExpressions.Regex("^" + string.Join("[^/]*", path.Split('*').Select(System.Text.RegularExpressions.Regex.Escape)) + "$");
		return EngineHost.AllObjects.FirstOrDefault(o => o.activeInHierarchy && pattern.IsMatch(TextScreen.path(o))
			&& (text == null || (o.transform.parent != null && has_label(o.transform.parent, text))));
	}

	// GetComponents, not GetComponentsInChildren: a lookup must not add a component to a placeholder
	static bool has_label(Transform t, string text)
	{
		if (t.gameObject.GetComponents<UILabel>().Any(l => l.text == text)) return true;
		for (var i = 0; i < t.childCount; i++)
			if (has_label(t.GetChild(i), text)) return true;
		return false;
	}

	public static bool click(string path)
	{
		var target = find(path);
		if (target == null) return false;
		UICamera.HostClick(target);
		return true;
	}

	// a press held on the UI object at PATH for some seconds (a cell that acts while it is held), then released
	public static bool press(string path, float seconds)
	{
		var target = find(path);
		if (target == null) return false;
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		run_for(seconds);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static void key(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		frame();
		EngineHost.SetKey(key, false);
		frame();
	}

	// text typed into the UIInput at a path, as a player's keyboard leaves it
	public static bool type(string path, string text)
	{
		var target = find(path);
		var input = target == null ? null : target.GetComponents<UIInput>().FirstOrDefault();
		if (input == null) return false;
		input.value = text;
		return true;
	}

	static Vector3 cell_on_screen(float x, float y)
	{
		return Camera.main.WorldToScreenPoint(new Vector3((x + 0.5f) * Config.CELL_SIZE, 0, (y + 0.5f) * Config.CELL_SIZE));
	}

	// a tap on the field at a cell: the cell's centre through the main camera onto the screen
	public static void tap_cell(int x, int y)
	{
		var screen = cell_on_screen(x, y);
		EngineHost.SetMouse(screen, true);
		frame();
		EngineHost.SetMouse(screen, false);
		frame();
	}

	// a swipe on the UI object at PATH: pressed, the pointer moved dx pixels across (negative: left) over some frames, released
	public static bool swipe(string path, float dx)
	{
		var target = find(path);
		if (target == null) return false;
		var start = UICamera.currentCamera.WorldToScreenPoint(target.transform.position);
		EngineHost.SetMouse(start, false);
		frame();
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		for (var i = 1; i <= STEPS; i++)
		{
			EngineHost.SetMouse(start + new Vector3(dx * i / STEPS, 0, 0), false);
			frame();
		}
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		frame();
		return true;
	}

	// a drag on the field from one cell to another: pressed, moved over some frames, released
	public static void drag_cell(int x1, int y1, int x2, int y2)
	{
		for (var i = 0; i <= STEPS; i++)
		{
			EngineHost.SetMouse(cell_on_screen(x1 + (x2 - x1) * i / (float)STEPS, y1 + (y2 - y1) * i / (float)STEPS), true);
			frame();
		}
		EngineHost.SetMouse(cell_on_screen(x2, y2), false);
		frame();
	}
}
