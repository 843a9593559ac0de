/*
 * Base for the game's GUI dialogs: it scales the dialog to fit the virtual screen, can play an
 * opening animation and reports activation, hiding and closing to subscribers through the three
 * delegate fields. show() plays the animation only when a subclass turns animate on. It first
 * grows the background back to its size, then fades the content in through content_alpha and calls
 * OnCompleteAnim when done. close() destroys the game object once, guarded by _closed. is_loading
 * blocks on_back and mirrors its value to the GUI manager.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class BaseDialog : BaseGuiElement
{
	public delegate void OnCloseDelegate(BaseDialog dlg);
	public OnCloseDelegate on_close = null;

	public delegate void OnHideDelegate(BaseDialog dlg);
	public OnHideDelegate on_hide = null;
	
	public delegate void OnActiveDelegate(BaseDialog dlg);
	public OnActiveDelegate on_active = null;
	
	public UISprite background = null;
	public UIPanel content = null;
	
	protected bool _closed = false;
	protected bool _showed = false;
	
	private Vector2 _background_base_scale = new Vector2(0,0);
	
	private bool _is_loading;
	
	public float min_content_height = 600;		// минимально допустимая виртуальная высота диалога. даже если реальное разрешение экрана выше, виртуальная высота будет не меньше этой величины
	public float min_content_width = 800;		// минимально допустимая виртуальная ширина диалога. даже если реальное разрешение экрана выше, виртуальная ширина будет не меньше этой величины

	public BaseDialog()
	{
	}
	
	public override void Start()
	{
	}
	
	virtual public void on_resolution_changed() // в случае изменения разрешения устройства
	{
		resize_dialog();
	}
	
	public void resize_dialog() // задает контенту в диалоге размер, лучше всего подходящий под экран устройства
	{
		// The same factor is used on all three axes, so the content keeps its proportions when it
		// shrinks.
		float aspect = get_aspect();
		transform.localScale = new Vector3(aspect, aspect, aspect);
		Config.gui_3d_manager.refresh();
	}

	private float get_aspect()
	{
		// Each axis gets a factor of at most 1, and the smaller one wins, so a dialog is shrunk to
		// fit but never enlarged. For example, a virtual screen of 1024x480 against the 800x600
		// minimum gives w = 1 and h = 0.8, so the aspect is 0.8.
		float aspect;
		float h = 1;
		float w = 1;
		if (Config.gui_manager.screen_virtual_height < min_content_height)
		{
			h = Config.gui_manager.screen_virtual_height / min_content_height; 
		}
		if (Config.gui_manager.screen_virtual_width < min_content_width)
		{
			w = Config.gui_manager.screen_virtual_width / min_content_width; 
		}
		if (h < w)
		{
			aspect = h;
		}
		else
		{
			aspect = w;
		}
		return aspect;
	}

	public float dialog_scale
	{
		get { return get_aspect(); }
	}
	
	virtual public bool IsFullScreen
	{
		get { return false; }
	}
	
	virtual public void show()
	{
		if (!animate || (_showed))
			return;
		// The real background size is saved before it is collapsed to 1x1, because the tween needs
		// it as the target size.
		_background_base_scale = background.dimension;
		background.dimension = new Vector2(1f, 1f);
		TweenParms parms = new TweenParms();
		parms.NewProp("dimension", _background_base_scale);
		HOTween.To(background, 0.1f, parms);
		content.alpha = 0f;
		TweenParms parms2 = new TweenParms();
		// The delay equals the background tween's 0.1 s length, so the content fade starts only
		// after the background is full size.
		parms2.Delay(0.1f);
		// HOTween finds the property by this name, so renaming content_alpha breaks the fade.
		parms2.NewProp("content_alpha", 1);
		parms2.OnComplete(OnCompleteAnim);
		HOTween.To(this, 0.1f, parms2);
		_showed = true;
	}
	
	virtual public void OnCompleteAnim()
	{
		
	}
	
	public float content_alpha
	{
		get { return content.alpha; }
		set { content.alpha = value; }
	}
	
	virtual public bool animate { get { return false;} }
	
	public virtual void play_open_sound() { MonoSingleton<SoundManager>.Instance.play("gui/dialog_open");}
	
	public void activate()
	{
		gameObject.SetActive(true);
		if (on_active != null)
			on_active(this);
	}
	
	public virtual void hide()
	{
		gameObject.SetActive(false);
		if (on_hide != null)
			on_hide(this);
	}

	virtual public void animate_close()
	{
		close();
	}
	
	virtual public void close()
	{		
		MonoSingleton<SoundManager>.Instance.play("gui/dialog_close");

		if (_closed)
			return;
		// Unity destroys the object at the end of the frame, so on_close handlers can still use
		// the dialog.
		Destroy(gameObject);
		_closed = true;
		if (on_close != null)
			on_close(this);
	}
	
	virtual public void on_back()
	{
		if (!is_loading)
			close();
	}
	
	public void close_all()
	{
		Config.gui_manager.close_all_dialogs();
	}

	public bool is_visible { get { return gameObject.activeSelf; } }

	public virtual bool show_overlay { get { return true; } }
	
	public virtual void refresh()
	{
		
	}
	
	public virtual void init_dialog(Hashtable param)
	{
		
	}
	
	public virtual void on_overlay_click()
	{
		
	}
	
	public bool is_loading
	{
		get { return _is_loading; }
		// Every assignment is passed on to the GUI manager, even when the value does not change.
		set { 
			_is_loading = value; 
			Config.gui_manager.toggle_loading(value, this);
		}
	}
}
