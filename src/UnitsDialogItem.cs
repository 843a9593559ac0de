/*
 * A units-dialog row that buys one unit per press and keeps buying, faster over time, while the
 * press is held. init creates the icon, remembers the label colour and calls refresh, which prices
 * the unit at its current level and colours the cost red when it cannot be afforded. Buying goes
 * through the supplied callback; set_lock and tutorial_lock block it.
 */
using System.Collections;
using UnityEngine;

public class UnitsDialogItem : BaseGuiElement
{
	public UIButtonMessage info;

	public UIButtonMessage buy_btn;

	public UILabel counter;

	public UILabel size;

	public UILabel cost;

	public UILabel unit_name;

	public UILabel require;

	public GameObject icon_container;

	public GameObject hide_elements_container;

	public UISprite lock_sprite;

	private bool isHold;

	/// <summary>
	/// Time of the last purchase; with buy_speed it decides when the held press buys again.
	/// </summary>
	private float _buy_unit_timer;

	private bool tutor_lock;

	[HideInInspector]
	public BaseDialog wnd;

	public Baseclass baseclass;

	protected BaseclassCallbackDelegate _callback;

	protected UISprite icon_sprite;

	/// <summary>
	/// Captured in init before refresh, so the affordable colour can be restored after a red cost.
	/// </summary>
	protected Color init_color;

	private float buy_speed;

	public override void Start()
	{
		if (info != null)
		{
			setup_button(info, "on_info");
		}
		isHold = false;
	}

	public virtual void init(Baseclass bc, BaseclassCallbackDelegate callback)
	{
		baseclass = bc;
		_callback = callback;
		icon_sprite = NGUITools.AddSprite(icon_container, Config.gui_manager.icons_atlas, baseclass.shop_icon);
		icon_sprite.MakePixelPerfect();
		icon_sprite.pivot = UIWidget.Pivot.Bottom;
		init_color = cost.color;
		unit_name.text = bc.name;
		if (TutorialManager.tutorial_active)
		{
			BoxCollider component = GetComponent<BoxCollider>();
			// During the tutorial the whole row gets a fixed-size collider centred on the item.
			component.size = new Vector3(130f, 120f, 0f);
			component.center = Vector3.zero;
		}
		refresh();
	}

	private void on_info()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("baseclass", baseclass);
		hashtable.Add("upgrade", false);
		// The "upgrade" flag is false, so the info dialog opens for the unit itself.
		GenericBaseDialog<UnitInfoDialog>.show_dialog(hashtable);
	}

	private void buy()
	{
		_buy_unit_timer = Time.time;
		BaseclassCallbackDelegate callback = _callback;
		if (callback != null)
		{
			callback(baseclass);
		}
	}

	public void OnEnable()
	{
		// A press released while the row was inactive never reaches OnPress, so holding is cleared
		// here.
		isHold = false;
	}

	private void FixedUpdate()
	{
		// Because OnPress resets the timer to zero, the first purchase happens on the next physics
		// step once game time exceeds the starting delay.
		if (GetComponent<Collider>().enabled && !tutor_lock && isHold && Time.time > _buy_unit_timer + buy_speed)
		{
			if (buy_speed > Config.BUY_UNIT_DELAY_MIN)
			{
				// Each repeat lowers the wait by BUY_UNIT_DELAY_MAX, never below
				// BUY_UNIT_DELAY_MIN.
				buy_speed = Mathf.Max(Config.BUY_UNIT_DELAY_MIN, buy_speed - Config.BUY_UNIT_DELAY_MAX);
			}
			buy();
		}
	}

	private void OnPress(bool isPressed)
	{
		_buy_unit_timer = 0f;
		// Starts each hold at twice the base delay.
		buy_speed = Config.BUY_UNIT_DELAY_MAX * 2f;
		isHold = isPressed;
	}

	public virtual void refresh()
	{
		// Cost is taken from the drop for the current level minus one, so level 1 uses "create_0";
		// the money value is negative and is negated.
		Hashtable drop = Config.reward_manager.get_drop("create_" + (UpgradesManager.get_unit_level(baseclass) - 1), baseclass.costs);
		int num = -(int)drop["money"];
		cost.text = StringHelper.format_cost(num);
		if (num > Config.app_user.money)
		{
			cost.color = Color.red;
		}
		else
		{
			cost.color = init_color;
		}
		info.gameObject.SetActive(!TutorialManager.tutorial_active);
		counter.text = UpgradesManager.get_unit_level(baseclass) + " " + LanguageManager.get_key("level");
		size.text = baseclass.size.ToString();
	}

	public virtual void set_lock(bool flag, string text = "")
	{
		buy_btn.collider.enabled = !flag;
		lock_sprite.cachedGameObject.SetActive(flag);
		require.cachedGameObject.SetActive(flag);
		hide_elements_container.SetActive(!flag);
	}

	/// <summary>
	/// No method shown clears this, so holding stops buying for the rest of this row's life.
	/// </summary>
	public void tutorial_lock()
	{
		tutor_lock = true;
	}

	/// <summary>
	/// The row counts as locked whenever the lock sprite is active.
	/// </summary>
	public bool IsLocked => lock_sprite.cachedGameObject.activeSelf;

	public bool isFocused(Baseclass compareTo)
	{
		return baseclass == compareTo;
	}
}
