/*
 * Shows a tutorial speech bubble next to a male or female guide figure. Options cover a slide-in
 * animation, horizontal mirroring, placement at a screen side and a voice line. init_dialog stores
 * the options and calls refresh. refresh sizes the background to the text, pins the figure to a
 * bottom screen corner and moves the text container. Update calls refresh again whenever the
 * screen size changes. The ok button and back both go through on_overlay_click, which stops the
 * voice, runs on_close and closes.
 */
using UnityEngine;

public class NotifyDialog : GenericBaseDialog<NotifyDialog>
{
	/// <summary>
	/// Gaps in GUI units kept between the text container and the screen edge it is anchored to.
	/// </summary>
	private static float H_MARGIN = 300f;
	private static float V_MARGIN = 150f;

	/// <summary>
	/// Figure sizes used as slide distances for the open and close animations. Only the x
	/// components are read.
	/// </summary>
	private static Vector2 npc_man_size = new Vector2(374, 462);
	private static Vector2 npc_woman_size = new Vector2(230, 428);

	public UILabel text;
	public UIButtonMessage ok_btn;
	public UIWidget tutorial_man;
	public UIWidget tutorial_woman;
	public UISprite bg;
	public Transform container;

	private SimpleDelegate _on_close;
	private bool _animate;
	private bool _is_man;
	private bool _mirror;
	private UIAnchor.Side _side;

	/// <summary>
	/// Screen size at the last layout, compared in Update to detect a resolution or orientation
	/// change.
	/// </summary>
	private float old_screen_width;
	private float old_screen_height;

	private Vector3 _text_margin;

	public static string get_prefab_path ()
	{
		return "Dialogs/NotifyDialog";
	}
	
	public override void on_overlay_click ()
	{
		MonoSingleton<SoundManager>.Instance.stop_voice ();
		// The _closed check keeps _on_close from running for a dialog that has already been
		// closed.
		if (!_closed && _on_close != null) {
			_on_close ();
		}
		close ();
	}

	public override void show ()
	{
		if (_animate) {
			var pos_tween = gameObject.AddComponent<PositionTween>();
			pos_tween.end_position = new Vector3(0, 0, 0);
			pos_tween.durration = 0.3f;
			// The dialog starts one figure width off to the side, and the PositionTween slides it
			// to the origin. The man starts on the left, or the right when mirrored. The woman's
			// offset ignores mirrored, so she always starts on the right.
			var mirrored = _mirror ? -1 : 1;
			transform.localPosition = _is_man ? (new Vector3(-1, 0, 0) * npc_man_size.x * mirrored) : (new Vector3(1, 0, 0) * npc_woman_size.x);
		}

		var panel = GetComponent<UIPanel>();
		panel.depth = 30;
		panel.fix_children_panels();
	}

	public override void init_dialog (System.Collections.Hashtable param)
	{
		old_screen_width = Screen.width;
		old_screen_height = Screen.height;

		// For animate, mirror and no_lock only the key's presence matters. man must also hold
		// true.
		_is_man = param.ContainsKey("man") && (bool)param["man"] == true;
		_animate = param.ContainsKey("animate");
		_mirror = param.ContainsKey("mirror");

		if (param.ContainsKey("margin")) {
			// margin must be a boxed Vector3. It is added to the computed text position and takes
			// effect only for a side other than Center.
			_text_margin = (Vector3)((System.Collections.Hashtable)param)["margin"];
		} else {
			_text_margin = Vector3.zero;
		}

		text.text = param["text"].ToString();
		if (param.Contains("side")) {
			// A boxed UIAnchor.Side works here as well as a boxed int, because a boxed enum can be
			// unboxed to its underlying int.
			_side = (UIAnchor.Side)(int)param["side"];
		} else {
			_side = UIAnchor.Side.Center;
		}

		_on_close = param.ContainsKey("on_close") ? (param["on_close"] as SimpleDelegate) : null;
	
		// no_lock hides the ok button. The dialog is then closed by back, hide or other code, as
		// OpenBoxDialog does.
		if(param.ContainsKey("no_lock")) {
			ok_btn.gameObject.SetActive(false);
		} else {
			ok_btn.gameObject.SetActive(true);
		}
		setup_button(ok_btn, "on_overlay_click", LanguageManager.get_key("tutorial_next"), "text");

		tutorial_man.cachedGameObject.SetActive(_is_man);
		tutorial_woman.cachedGameObject.SetActive(!_is_man);
	
		refresh();

		// voice is a format string. Its {0} placeholders are filled with the current language
		// before it plays.
		if(!string.IsNullOrEmpty(RtsHash.get_string(param, "voice", string.Empty))) { 
			MonoSingleton<SoundManager>.Instance.play_voice(string.Format( RtsHash.get_string(param, "voice", string.Empty), LanguageManager.current_lang));
		}
	}

	public override void refresh ()
	{
		// The background is the text height plus 40, never under 80. For text height 100 it is
		// 140, and the ok button sits at -140/2 - 28 = -98.
		var bg_height = Mathf.Max(80f, (text.height) + 40f);
		bg.height = Mathf.RoundToInt(bg_height);
		ok_btn.transform.localPosition = new Vector3(0f, -bg_height / 2 - 28, 0f);
	
		// flip negates the figure's scale x and its x position, mirroring it into the opposite
		// bottom corner.
		var flip = _mirror ? -1 : 1;
		// NPC to screen bottom
		if(_is_man) {
			var s = tutorial_man.cachedTransform.localScale;
			tutorial_man.cachedTransform.localScale = new Vector3(Mathf.Abs(s.x) * flip, s.y, s.z);
			// Half the screen size times current_scale converts pixels to GUI units. This puts the
			// man at the bottom-left corner, or the bottom-right when mirrored. The woman goes to
			// the other corner, inset by 18.
			tutorial_man.cachedTransform.localPosition = new Vector3((-Screen.width / 2) * flip * Config.gui_manager.current_scale, (-Screen.height / 2) * Config.gui_manager.current_scale, 0);
		} else {
			var s = tutorial_woman.cachedTransform.localScale;
			tutorial_woman.cachedTransform.localScale = new Vector3(Mathf.Abs(s.x) * flip, s.y, s.z);
			tutorial_woman.cachedTransform.localPosition = new Vector3((Screen.width / 2) * flip * Config.gui_manager.current_scale - 18f * flip, (-Screen.height / 2) * Config.gui_manager.current_scale, 0);
		}
		
		float x = 0;
		float y = 0;
		// With Center the container keeps its prefab position and margin is ignored. Otherwise x
		// and y are chosen separately, so Top and Bottom leave x at 0, and Left and Right leave y
		// at 0.
		if (_side != UIAnchor.Side.Center) {
			// move text
			switch (_side) {
			case UIAnchor.Side.BottomLeft:
			case UIAnchor.Side.Left:
			case UIAnchor.Side.TopLeft:
				// For example, width 1280 at scale 1 gives x = -640 + 300 = -340.
				x = (-Screen.width / 2) * Config.gui_manager.current_scale + H_MARGIN;
				break;
			case UIAnchor.Side.TopRight:
			case UIAnchor.Side.Right:
			case UIAnchor.Side.BottomRight:
				x = (Screen.width / 2) * Config.gui_manager.current_scale - H_MARGIN;
				break;
			}
			switch (_side) {
			case UIAnchor.Side.TopLeft:
			case UIAnchor.Side.Top:
			case UIAnchor.Side.TopRight:
				y = (Screen.height / 2) * Config.gui_manager.current_scale - V_MARGIN;
				break;
			case UIAnchor.Side.BottomLeft:
			case UIAnchor.Side.BottomRight:
			case UIAnchor.Side.Bottom:
				y = (-Screen.height / 2) * Config.gui_manager.current_scale + V_MARGIN;
				break;
			}
			container.transform.localPosition = new Vector3(x, y, 0) + _text_margin;
		}
	}
	
	public override void hide()
	{
		close ();
	}

	public override void animate_close ()
	{
		var mirrored = _mirror ? -1 : 1;
		// The figure slides back out the way it came in, and on_animated_close closes the dialog
		// when the tween completes.
		var end_position = _is_man ? (new Vector3(-1, 0, 0) * npc_man_size.x * mirrored) : (new Vector3(1, 0, 0) * npc_woman_size.x * mirrored);
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();
		parms.NewProp("localPosition", end_position);
		parms.OnComplete(on_animated_close, new object[0]);
		Holoville.HOTween.HOTween.To(this.transform, 0.4f, parms);
	}
	
	private void on_animated_close(Holoville.HOTween.TweenEvent ev)
	{
		close();
	}

	public override bool show_overlay {
		get {
			return false;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (old_screen_width != Screen.width || old_screen_height != Screen.height) {
			refresh();
			old_screen_width = Screen.width;
			old_screen_height = Screen.height;
		}
	}
	
	override public void on_back ()
	{
		on_overlay_click();
	}
	
	override public void play_open_sound ()
	{
		MonoSingleton<SoundManager>.Instance.play ("gui/tutorial_window");
	}
	
	override public void close ()
	{
		base.close ();
	}
}
