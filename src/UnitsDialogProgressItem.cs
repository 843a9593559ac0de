/*
 * A production-queue row whose press cancels queued units at its index through a callback. A short
 * tap cancels one unit on release, a still hold longer than 0.25 s cancels repeatedly, and a
 * horizontal drag of more than 5 pixels is treated as scrolling and cancels nothing. The IsHold
 * getter does this work, since FixedUpdate reads it every physics step.
 */
using UnityEngine;

public class UnitsDialogProgressItem : BaseGuiElement
{
	public UISprite cancel_icon;

	public UILabel counter;

	public GameObject icon_container;

	public UISprite progress;

	public UILabel progress_timer;

	public Transform progress_container;

	public UIDragScrollView drag_scroll_view;

	private bool isHold;

	private float m_enableTIme;

	private bool canceling_started;

	private float x_start;

	private bool _isPressed;

	private float _cancel_unit_timer;

	[HideInInspector]
	public BaseDialog wnd;

	[HideInInspector]
	public Baseclass baseclass;

	private IndexCallbackDelegate _callback;

	private int _index;

	private float buy_speed;

	public bool IsHold
	{
		get
		{
			if (_isPressed)
			{
				// Moving more than 5 pixels turns the press into a drag, so no cancel follows.
				if (Mathf.Abs(x_start - Input.mousePosition.x) > 5f)
				{
					_isPressed = false;
				}
				else if (Time.time - m_enableTIme > 0.25f)
				{
					on_cancel();
					// Advancing the start time by BUY_UNIT_DELAY_MIN makes the next cancel fire
					// that many seconds later while the hold continues.
					m_enableTIme += Config.BUY_UNIT_DELAY_MIN;
					canceling_started = true;
				}
			}
			return isHold;
		}
		set
		{
			if (value)
			{
				m_enableTIme = Time.time;
			}
			else
			{
				// A release within 0.25 s counts as a tap, unless a drag cleared _isPressed or
				// hold-cancelling already ran.
				if (Time.time - m_enableTIme < 0.25 && _isPressed && !canceling_started)
				{
					on_cancel();
				}
				m_enableTIme = 0f;
			}
			isHold = value;
		}
	}

	public void OnEnable()
	{
		// Cleared first so the IsHold setter below does not treat re-enabling as a tap release.
		_isPressed = false;
		IsHold = false;
	}

	private void FixedUpdate()
	{
		if (IsHold && Time.time > _cancel_unit_timer + buy_speed && buy_speed > Config.BUY_UNIT_DELAY_MIN)
		{
			buy_speed = Mathf.Max(0f, buy_speed - Time.deltaTime);
		}
	}

	private void OnPress(bool isPressed)
	{
		buy_speed = Config.BUY_UNIT_DELAY_MAX;
		// IsHold runs before _isPressed is updated, so on release the setter still sees the press
		// flag from the press, unless a drag cleared it.
		IsHold = isPressed;
		_isPressed = isPressed;
		x_start = Input.mousePosition.x;
		canceling_started = false;
	}

	public void init(Baseclass bc, IndexCallbackDelegate callback, int count, int index)
	{
		baseclass = bc;
		_callback = callback;
		UISprite uISprite = NGUITools.AddSprite(icon_container, Config.gui_manager.icons_atlas, baseclass.shop_icon);
		uISprite.scale_reliative_width(180f);
		uISprite.pivot = UIWidget.Pivot.Bottom;
		refresh(count, index);
	}

	private void on_cancel()
	{
		_cancel_unit_timer = Time.time;
		IndexCallbackDelegate callback = _callback;
		if (callback != null)
		{
			callback(_index);
		}
	}

	public void refresh(int count, int index)
	{
		counter.text = count.ToString();
		// The index is refreshed with the count because the callback reports it to identify the
		// queue slot.
		_index = index;
		if (TutorialManager.tutorial_active)
		{
			cancel_icon.gameObject.SetActive(value: false);
			// During the tutorial the row takes no presses and shows no cancel icon.
			GetComponent<Collider>().enabled = false;
		}
	}
}
