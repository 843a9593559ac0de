using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiManager : BaseGuiManager<GuiManager>
{
	public Transform dialog_overlay;
	public UISprite dialog_overlay_sprite;
	public Transform dialog_container;
	public Transform game_container;
	public GameObject fullScreenBackground;

	public UIButtonMessage overlay_clicker;

	public Transform object_menu_container;

	public Transform float_text_container;
	public Transform float_text_world_container;

	public GameObject loading_object;
	
	public UIAtlas icons_atlas;
	public UIAtlas gui_atlas;
	public UIAtlas bonus_atlas;

	public TopPanel top_panel;
	public PlayerPanel player_panel;
	public AttackPlayerPanel attack_player_panel;
	public AttackUnitsPanel attack_units_panel;
	public AttackUnitsPanel deploy_units_panel;
	public AttackRightBottomPanel attack_rb_panel;
	public AttackBottomPanel attack_bottom_panel;
	public AttackTopPanel attack_top_panel;
	public PlayerResourcePanel resources_panel;
	public NewChatPanel chat_panel;
	public QuestsPanel quest_panel;
	public BottomLeftShopPanel shop_panel;
	public DeployRightPanel deploy_right_panel;
	public EditorPanel editor_panel;
	public GameObject deploy_conteiner;
	public ReplayPanel replay_panel;
	public ScreenPanel screen_panel;
	public TutorialOverlay overlay_panel;
	public RightBottomPanel bottom_right_panel;

	public Transform tutorial_arrow_container;

	public UISprite www_progress;

	private List<BaseDialog> _showed_dialog = new List<BaseDialog>();
	
	public List<CampObjectGUI> _camp_gui=new List<CampObjectGUI>();
	
	
	
	public OnDialogOpen on_dialog_open;
	public OnCloseDelegate on_dialog_close;

	private ObjectMenu _current_object_menu;
	private BaseDialog _current_dialog;
	private BaseDialog _popup_friend;

	private GameObject _float_text_prefab;
	private GameObject _float_text_world_prefab;

	private GameObject _current_float_text;
	
	

	public override void Awake ()
	{
		base.Awake();
		Config . gui_manager = this;
		base.Awake ();
		if(!AndroidRotationLockUtil.AllowAutorotation())
		{
#if UNITY_ANDROID || UNITY_IPHONE
			Screen.orientation = ScreenOrientation.LandscapeLeft;
#endif 
		}
		else
		{
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
	}
	
	public override void Start ()
	{
		dialog_overlay . gameObject . SetActive(false);
		www_progress_visibility = false;
		ui_root = GetComponent<UIRoot> ();
		
		on_dialog_open += delegate (BaseDialog dlg)
		{
			if (_popup_friend != null)
			{
				_popup_friend.close();
				_popup_friend = null;
			}
		};
		
		preload_resources ();

		_float_text_prefab = ResourcesManager.GetPrefab("UIItems/FloatText") as GameObject;
		_float_text_world_prefab = ResourcesManager.GetPrefab("UIItems/FloatTextWorld") as GameObject;
	}

	void OnApplicationPause(bool _pause)
	{
#if UNITY_ANDROID || UNITY_IPHONE
		if(!_pause && !AndroidRotationLockUtil.AllowAutorotation())
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		else if(!_pause && AndroidRotationLockUtil.AllowAutorotation())
		{
			Screen.orientation = ScreenOrientation.AutoRotation;
		} 
#endif 
	}

	void on_overlay_click ()
	{
		if(TutorialManager.tutorial_active)
		{ 
			return;
		}
		
		if (_showed_dialog.Count > 0)
		{
			_showed_dialog [_showed_dialog . Count - 1] . on_overlay_click ();
		}
	}

	public override void Update ()
	{
		base . Update ();
		www_progress.transform.Rotate(0f, 0f, 180f * Time . deltaTime);
	}
	
	protected override void on_resolution_changed()
	{
		float scale = 1f;
		if (screen_virtual_width < 960f)
		{
			scale = screen_virtual_width / 960f;
		}

		top_panel.cachedTransform.localScale = Vector3 . one * scale;
		player_panel.cachedTransform.localScale = Vector3 . one * scale;
		resources_panel.cachedTransform.localScale = Vector3 . one * scale;

		for (int i = 0; i < _showed_dialog . Count; ++i)
		{
			_showed_dialog [i] . on_resolution_changed ();
		}
		quest_panel . UpdateGrid();
		if (DataParser.Instance . ready)
		{
			screen_panel . refresh ();
		}
		
		deploy_units_panel.Reposition();
		attack_units_panel.Reposition();
		Config.gui_manager.chat_panel.resizer.resize();
		Config.gui_manager.chat_panel.resizer.reset_panel_position();
	}

	public bool www_progress_visibility
	{
		set { www_progress.gameObject.SetActive(value); }
	}
	
	public BaseDialog show_dialog (DialogType type, Hashtable param = null)
	{
		return show_dialog(DialogList.list[type], param);
	}
	
	void update_dialog_layers(bool lock_hud = true)
	{
		bool new_top_dialog = false;
		bool fullscreen_dialog = false;
		bool show_overlay = true;
		bool is_loading = false;

		//update dialog layers
		for (int index = _showed_dialog.Count-1; index >=0; --index)
		{
			if(!new_top_dialog)
			{
				_showed_dialog [index].activate();
				_showed_dialog [index].refresh();
				new_top_dialog = true;
				show_overlay = _showed_dialog [index].show_overlay;
				is_loading = _showed_dialog [index].is_loading;
			}
			else
			{
				if(lock_hud)
				{
					_showed_dialog[index].hide();
				}
			}
			if(!fullscreen_dialog)
			{
				fullscreen_dialog = _showed_dialog [index].IsFullScreen;
			}
		}

		bool dialogs_overlay_visible = lock_hud && new_top_dialog && !fullscreen_dialog;
		dialog_overlay.gameObject.SetActive(dialogs_overlay_visible);
		if (dialogs_overlay_visible)
		{
			dialog_overlay_sprite.enabled = show_overlay;
		}
		fullScreenBackground.SetActive( fullscreen_dialog);
		Config.camera_manager.toggle_cam(!fullscreen_dialog);
		
		toggle_loading(is_loading);
	}
	
	public BaseDialog show_dialog(string prefab_path, Hashtable param = null)
	{
		hide_all_float_texts();
		chat_panel.on_release_swipe();
		TutorialArraowManager.hide_arrow();
		Config.field.end_drag();
		
		bool skip_dialog_overlay = !(param != null && param.ContainsKey("no_lock"));

		GameObject obj = ResourcesManager.GetInstatinatedPrefab(prefab_path);
		obj.transform.parent = dialog_container;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		BaseDialog dlg = obj.GetComponent<BaseDialog>();
		_showed_dialog.Add(dlg);
		_current_dialog = dlg;
		
		dlg.resize_dialog();
		dlg.on_close += on_dialog_closed;
		dlg.init_dialog(param);
		
		update_dialog_layers(skip_dialog_overlay);
		dlg.show();
		dlg.play_open_sound();
		
		if (on_dialog_open != null)
		{
			on_dialog_open(dlg);
		}
		return dlg;
	}

	public BaseDialog show_popup(DialogType type, Hashtable param = null)
	{
		BaseGuiElement sender = param["sender"] as BaseGuiElement;

		GameObject obj = ResourcesManager.GetInstatinatedPrefab(DialogList.list[type]);
		obj.transform.parent = sender.transform.parent;
		obj.transform.localPosition = sender.transform.localPosition + new Vector3(0, 150, 0);
		obj.transform.localScale = Vector3.one;
		BaseDialog dlg = obj.GetComponent<BaseDialog>();

		dlg.init_dialog(param);

		SoundManager.Instance.play("open_dialog",Vector3.zero,false);

		if (_popup_friend != null)
		{
			_popup_friend.close();
		}

		_popup_friend = dlg;
		
		return dlg;
		
	}
	
	public void close_all_dialogs ()
	{
		for (int index = _showed_dialog . Count-1; index >=0; --index)
		{
			_showed_dialog [index].close();
		}
		_showed_dialog . Clear ();
		_current_dialog = null;
	}

	public void close_all_dialogs(Type dialog_type)
	{
		for (int index = _showed_dialog . Count - 1; index >= 0; --index)
		{
			if(_showed_dialog [index].GetType() == dialog_type)
			{
				_showed_dialog [index].close();
			}
		}
	}
	
	public void on_dialog_closed (BaseDialog dlg)
	{
		_showed_dialog . Remove (dlg);
		if(_showed_dialog.Count > 0)
		{
			_current_dialog = _showed_dialog[_showed_dialog.Count - 1];
			update_dialog_layers();
		}
		else
		{
			dialog_overlay.gameObject.SetActive(false);
			_current_dialog = null;
			update_dialog_layers();
		}
		if (on_dialog_close != null)
		{
			on_dialog_close(dlg);
		}
	}
	
	public Healthbar create_health_bar()
	{
		GameObject bar = ResourcesManager.GetInstatinatedPrefab("UIItems/healthbar");

		bar.transform.parent = game_container;
		bar.transform.localScale = Vector3.one;

		return bar.GetComponent<Healthbar>();
	}
	
	public BaseDialog get_current_dialog ()
	{
		return _current_dialog;
	}
	
	public int shown_dialog_count
	{
		get { return _showed_dialog.Count; }
	}

	public bool is_open_dialog ()
	{
		return _showed_dialog.Count > 0;
	}
	
	public bool is_dialog_opened<T> ()
	{
		foreach(BaseDialog dialog in _showed_dialog)
		{
			if(dialog is T)
			{
				return true;
			}
		}
		return false;
	}
	
	public BaseDialog get_opened_dialog<T> ()
	{
		foreach(BaseDialog dialog in _showed_dialog)
		{
			if(dialog is T)
			{
				return dialog;
			}
		}
		return null;
	}

	public void refresh_gui()
	{
		for (int index = _showed_dialog . Count-1; index >= 0; --index)
		{
			_showed_dialog [index].refresh ();
		}
		
		if(_camp_gui.Count>0)
		foreach(CampObjectGUI gui in _camp_gui)
		{
			gui.refresh();
		}
		
		resources_panel.refresh ();
		player_panel.refresh ();

		deploy_units_panel.refresh ();

		screen_panel.refresh ();

		top_panel.refresh();

		chat_panel . refresh ();

		attack_rb_panel . refresh ();
		attack_bottom_panel.refresh();

		bottom_right_panel.refresh();
		if (Config . is_player_user ())
		{
			quest_panel . refresh ();
		}
		else
		{
			attack_player_panel . refresh ();
			attack_top_panel . refresh ();
			
			attack_units_panel.refresh();
		}
	}

	public void refresh_mode()
	{
		if (TutorialManager.tutorial_active)
		{
			return;
		}
		bool show_build_panel = false;
		bool show_deploy_panel = false;
		bool show_attack_panel = false;
		bool show_player_panel = false;
		bool show_replay_panel = false;
		bool show_resources_panel = false;
		bool show_bottom_right_panel = false;
		bool show_top_panel = false;


		switch (Config . mode)
		{
			case StageMode . MODE_PVP_PREVIEW:
				show_top_panel = true;
				show_build_panel = true;
				show_resources_panel = true;
				show_player_panel = true;
			break;
			case StageMode . MODE_PVP_BATTLE:
				show_top_panel = true;
				show_build_panel = true;
				show_resources_panel = true;
			break;
			
			case StageMode . MODE_PVE_PREVIEW:
				show_build_panel = true;
				show_resources_panel = true;
				show_player_panel = true;
			break;
			case StageMode . MODE_PVE_BATTLE:
				show_build_panel = true;
				show_resources_panel = true;
			break;
			
			case StageMode.MODE_FRIEND_TRAINING:
				show_build_panel = true;
				show_top_panel = true;
				show_player_panel = true;
				show_resources_panel = true;
			break;
			case StageMode.MODE_FRIEND_VIEW:
				show_build_panel = true;
				show_resources_panel = true;
				show_player_panel = true;
			break;
			case StageMode . MODE_USER_VIEW:
				show_build_panel = true;
				show_resources_panel = true;
			break;
			case StageMode . MODE_BUILDER:
				show_attack_panel = true;
				show_bottom_right_panel = true;
				show_resources_panel = true;
			break;
			case StageMode . MODE_REPLAY:
				show_replay_panel = true;
			break;
			case StageMode . MODE_DEPLOY:
				deploy_units_panel.clear_inventory();
				deploy_units_panel.update_inventory();
			
				show_deploy_panel = true;
			break;
		}

		player_panel.gameObject.SetActive(show_attack_panel);
		shop_panel.gameObject.SetActive(show_attack_panel);
		quest_panel.gameObject.SetActive(show_attack_panel);
		top_panel.gameObject.SetActive(show_attack_panel);
		chat_panel.gameObject.SetActive(show_attack_panel);

		attack_rb_panel . gameObject . SetActive (show_build_panel);
		attack_units_panel.gameObject.SetActive(show_build_panel);
		attack_top_panel.gameObject.SetActive(show_top_panel);
		attack_player_panel.gameObject.SetActive(show_build_panel);
		attack_bottom_panel.gameObject.SetActive(show_player_panel);

		deploy_conteiner . SetActive (show_deploy_panel);
		replay_panel.gameObject.SetActive(show_replay_panel);
		bottom_right_panel.gameObject.SetActive(show_bottom_right_panel && !TutorialManager.tutorial_active);
		resources_panel . gameObject . SetActive (show_resources_panel);
		editor_panel . cachedGameObject . SetActive (Config . mode == StageMode . MODE_PVE_EDITOR);
		replay_panel . on_mode_changed ();
		deploy_units_panel.Reposition();
		attack_units_panel.Reposition();
	}

	public void update_gui_language()
	{
		if (!Config.is_connected)
		{
			return;
		}
		
		BaseGuiElement [] elements = gameObject . GetComponentsInChildren<BaseGuiElement> (true);
		foreach (BaseGuiElement gui_element in elements)
		{
			gui_element.update_language ();
		}
	}

	public ObjectMenu show_menu_for_object (ObjectBase obj)
	{
		if (_current_object_menu != null)
		{
			_current_object_menu . init (obj);
			_current_object_menu . show ();
			return _current_object_menu;
		}

		GameObject prefab = ResourcesManager.GetPrefab ("UIItems/ObjectMenu") as GameObject;

		GameObject menu = NGUITools.AddChild (object_menu_container.gameObject, prefab);
		_current_object_menu = menu.GetComponent<ObjectMenu>();
		_current_object_menu.init (obj);

		return _current_object_menu;
	}

	public void refresh_object_menu ()
	{
		if (_current_object_menu == null)
		{
			return;
		}
		_current_object_menu . refresh (false);
	}

	public ObjectGuiElement add_object_gui (Transform trans, string prefab_path)
	{
		GameObject prefab = ResourcesManager.GetPrefab (prefab_path) as GameObject;

		GameObject gui = NGUITools.AddChild (game_container.gameObject, prefab);
		gui . transform . localScale = prefab . transform . localScale;

		ObjectGuiElement gui_parced = gui.GetComponent<ObjectGuiElement>();
		gui_parced . init (trans);

		return gui_parced;
	}
	
	public ObjectGuiElement add_object_gui (ObjectBase obj, string prefab_path)
	{
		GameObject prefab = ResourcesManager.GetPrefab (prefab_path) as GameObject;

		GameObject gui = NGUITools.AddChild (game_container.gameObject, prefab);
		gui . transform . localScale = prefab . transform . localScale;

		ObjectGuiElement gui_parced = gui . GetComponent<ObjectGuiElement> ();
		gui_parced . init (obj);

		return gui_parced;
	}

	public ObjectProgress show_progres_for_object (ObjectBase obj)
	{
		return add_object_gui (obj, "UIItems/ObjectProgress") as ObjectProgress;
	}

	public UnitsFactoryProgress show_progress_for_factory (ObjectBase obj)
	{
		return add_object_gui (obj, "UIItems/UnitsFactoryProgress") as UnitsFactoryProgress;
	}

	public UnitProduceStoped show_unit_produce_stoped_for_factory (ObjectBase obj)
	{
		return add_object_gui (obj, "UIItems/UnitProduceStoped") as UnitProduceStoped;
	}
	
	public CampObjectGUI show_camp_capacity (ObjectBase obj)
	{
		CampObjectGUI i=add_object_gui (obj, "UIItems/CampCapacityObjectGUI") as CampObjectGUI;
		_camp_gui.Add(i);
		return i;
	}
	
	public GameObject add_move_arrows_for_object (ObjectBase obj)
	{
		return add_object_gui (obj, "UIItems/MoveArrows").gameObject;
	}

	public ObjectTitle add_title_for_object (ObjectBase obj)
	{
		return add_object_gui (obj, "UIItems/ObjectTitle") as ObjectTitle;
	}

	public GameObject add_buy_menu_for_object (ObjectBase obj)
	{
		return add_object_gui (obj, "UIItems/BuyBuildingMenu").gameObject;
	}

	public GameObject add_collect_for_object (ObjectBase obj)
	{
		return add_object_gui (obj, "UIItems/CollectMoney").gameObject;
	}

	public GameObject add_recharge_icon_for_object (ObjectBase obj)
	{
		return add_object_gui (obj, "UIItems/Recharge").gameObject;
	}

	public void hide_all_float_texts ()
	{
		for (int index = float_text_container.childCount-1; index >= 0; --index)
		{
			Destroy (float_text_container.GetChild(index).gameObject);
		}
	}

	public void spawn_float_text_world(string text, Vector3 position, Color c, int size = 18)
	{
		GameObject obj_text = NGUITools.AddChild(float_text_world_container.gameObject, _float_text_world_prefab);
		FloatTextWorld ftw = obj_text.GetComponent<FloatTextWorld>();
		ftw.init(text, size, c, position);
	}

	public void spawn_float_text_with_icon(GameObject parent, string text, int size, Color c, Vector3 position, 
		UIAtlas atlas, string icon_name, Vector2 icon_size)
	{
		GameObject prefab = ResourcesManager.GetPrefab("UIItems/FloatTextWithIcon") as GameObject;
		GameObject obj_text = NGUITools.AddChild(parent, prefab);
		FloatingTextWithIcon ftwi = obj_text.GetComponent<FloatingTextWithIcon>();
		ftwi.init(text, size, c, position, atlas, icon_name, icon_size);
	}

	public void spawn_float_text(string text, Vector3 position, Color c, int size = 18, bool back_visible = false)
	{
		if (_current_float_text)
		{
			Destroy (_current_float_text);
		}

		if (position == Vector3 . zero)
		{
			position = new Vector3 (screen_virtual_width / 2, screen_virtual_height / 2, 1);
		}

		_current_float_text = NGUITools.AddChild (float_text_container.gameObject, _float_text_prefab);
		_current_float_text.transform.localPosition = position;
		FloatingText new_text = _current_float_text.GetComponent<FloatingText> ();
		
		new_text.init (text, c, size, back_visible);
	}

	public void spawn_error_text(string text)
	{
		SoundManager.Instance.play ("gui/impossible");
		spawn_float_text(text, Vector3.zero, new Color(1f, 0.29411766f, 0.29411766f), 20, false);
	}

	public void spawn_notice_text(string text, Color color)
	{
		spawn_float_text(text, Vector3.zero, color, 20, false);
	}
	
	public void disable_cancel_btn()
	{
		BuyBuildingMenu bbm = game_container . GetComponentInChildren<BuyBuildingMenu> ();
		if (bbm != null)
		{
			bbm.disable_cancel_btn();
		}
	}

	public void preload_resources ()
	{
		ObjectMenu menu = show_menu_for_object(null);
		menu.hide();
	}

	public void toggle_loading (bool visible)
	{
		loading_object.SetActive (visible);
	}

	public void toggle_loading (bool visible, BaseDialog dlg)
	{
		if (_current_dialog == dlg)
		{
			loading_object.SetActive (visible);
		}
	}
	
	public float screen_virtual_width
	{
		get
		{ 
			return Screen.width * current_scale;
		}
	}
	
	public float screen_virtual_height
	{
		get
		{ 
			return Screen.height * current_scale;
		}
	}
	
	public void reset()
	{
		close_all_dialogs();
		on_dialog_open = null;
		on_dialog_close = null;
	}
	
	public override void OnDestroy()
	{
		on_dialog_open = null;
		on_dialog_close = null;
		base . OnDestroy();
	}
	
	public bool show_next_user_bt
	{
		get
		{
			if (DataParser.Instance.ready)
			{
				QuestBase quest = QuestManager.get_quest_by_id (DataListBase <QuestsList, QuestBaseclass>.get_by_name ("PvpBranch64Quest").class_id);
				if (quest.started && !quest.can_complete && !quest.complited)
				{
					return false;
				}
			}
			return !Config.current_user.attacking && !Config.current_user.is_pve_user && Config.mode != StageMode.MODE_FRIEND_TRAINING && !AttackManager.Instance.is_revenging;
		}
	}
}
