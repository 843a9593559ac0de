/*
 * Shows the end-of-battle result: title and sound from the win flag, damage percentage and stars,
 * loot icons, and a horizontal grid of the units and scrolls used. Loot icons are centred in two
 * rows, with scroll items in the lower row. The used-units grid moves one item step per arrow
 * press, animated in Update, and OK or back closes the dialog and returns home.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WinDialog : GenericBaseDialog<WinDialog>
{
	public UILabel title;
	public UILabel damage_value;
	public GameObject loot_object_anhor;
	public UILabel resources_label;
	public UILabel units_used_label;
	public UIGrid units_used_grid;
	public UIButtonMessage ok_btn;
	public GameObject   star1;
	public GameObject   star2;
	public GameObject   star3;
    public UILabel      training_label;

    private List<WinDialogLootIcon> _loot;
    private List<WinDialogLootIcon> _effects_loot;
    private List<WinDialogUnitItem> _units;
	
	/// <summary>
	/// Speed in steps per second: each frame moves 3 * scroll_value * deltaTime, so one step takes
	/// about a third of a second.
	/// </summary>
	private static float scroll_speed = 3f;
	
	public static string get_prefab_path() 
	{
	   return "Dialogs/WinDialog";
	}
	
	public override void Start()
	{
		base.Start();
		setup_button(ok_btn, "on_ok", LanguageManager.get_key("win_dialog_ok"), "text");
		resources_label.text = LanguageManager.get_key("win_dialog_total_resources");
		
		// The arrow buttons are optional; they are wired only when both are assigned.
		if (btn_left != null && btn_right != null)
		{
			setup_button(btn_left, "on_scroll_left");
			setup_button(btn_right, "on_scroll_right");
		}
		
	}
	
	/// <summary>
	/// Empty, so no opening sound is played from here; init_dialog plays the victory or defeat
	/// sound instead.
	/// </summary>
	public override void play_open_sound()
	{
	}
	
	/// <summary>
	/// Requires param "win" and "damage". It also needs "resources" outside friend training, "elo"
	/// and "points" for non-PvE users, and "exp" in PvP when the user had heroes.
	/// </summary>
	public override void init_dialog(Hashtable param)
	{
		bool win = (bool) param["win"];
		
		title.text = win ? LanguageManager.get_key("win_dialog_title_win") : LanguageManager.get_key("win_dialog_title_lose");
	 	MonoSingleton<SoundManager>.Instance.fade_music(0.1f);
		
		if (win) {
			MonoSingleton<SoundManager>.Instance.play("gui/victory");
		}
		else {
        	MonoSingleton<SoundManager>.Instance.play("gui/defeat");
		}
		
		int damage = (int)param["damage"];
		damage_value.text = damage.ToString() + "%";
		
		// One star for 50% damage or a destroyed HQ, the second needs both, the third needs 100%.
		// Example: 60% without the HQ shows only star1; 100% without the HQ shows star1 and star3.
		star1.SetActive(damage >= 50 || DestructionManager.hq_destoyed == true);
		star2.SetActive(damage >= 50 && DestructionManager.hq_destoyed == true);
		star3.SetActive(damage >= 100);

        if (Config.mode == StageMode.MODE_FRIEND_TRAINING)
        {
			loot_object_anhor.SetActive(false);
			resources_label.cachedGameObject.SetActive(false);
            training_label.gameObject.SetActive(true);
			training_label.text = LanguageManager.get_key("training_dialog_text");
            
            units_used_label.text = LanguageManager.get_key("win_dialog_possible_units_used");
        }
        else
        {
            units_used_label.text = LanguageManager.get_key("win_dialog_units_used");
        }
			
		_units = new List<WinDialogUnitItem>();
		_loot = new List<WinDialogLootIcon>();
        _effects_loot = new List<WinDialogLootIcon>();
		
		foreach (KeyValuePair<string, int> loot_res in AttackManager.Instance.GetDrops())
		{
			add_loot_item(loot_res.Key, loot_res.Value, "[ffffff]");	
		}

        if (Config.mode != StageMode.MODE_FRIEND_TRAINING)
		{
			add_loot_item("money", (int)param["resources"], "[ffffff]");
		}

        if (!Config.current_user.is_pve_user)
        {
            add_loot_item("rating", (int)param["elo"], "[ffffff]");
            if (TournamentManager.is_active("t_strateg") && (int)param["points"] > 0)
            {
                add_loot_item("points", (int)param["points"], "[ffffff]");
            }
        }
		
		// Experience is granted only when the user's heroes took part. In PvP it comes from param;
		// in PvE it needs a level not already at 3 stars and 100% damage.
		int exp = 0;
		string units = AttackManager.Instance.heroes_by_user(Config.app_user.user_id);
		if (Config.mode == StageMode.MODE_PVP_BATTLE)
		{
			if (!string.IsNullOrEmpty(units))
			{
				exp = (int)param["exp"];
			}
		}
		else if (Config.mode == StageMode.MODE_PVE_BATTLE)
		{
			UserPve  pve = PveManager.pve_by_id(Config.current_user.level_id);
			if (!string.IsNullOrEmpty(units) && pve.stars != 3 && damage >= 100)
			{
				exp = pve.hero_exp;
			}
		}
		
		if (exp > 0)
		{
            if (Singleton<PremiumAccountManager>.Instance.premium_is_active)
            {
                add_loot_item("hero_exp", exp, Singleton<PremiumAccountManager>.Instance.premium_name_color);
            }
            else
            {
            add_loot_item("hero_exp", exp, "[ffffff]");
        }
		}
		
		
		GameObject item_prefab = ResourcesManager.GetPrefab("UIItems/WinDialogUnitItem") as GameObject;

        fill_attacked_item_grid(item_prefab, AttackManager.Instance.GetAttackedUnits());
        fill_attacked_item_grid(item_prefab, AttackManager.Instance.GetUsedScrolls());
        units_used_grid.Reposition();
		
		// Example: 10 items with 7 visible give scroll_value 1/3, so three steps cross the bar.
		// With 4 items the arrows are hidden and the view moves by 313 - 4 * 45 = 133 along x.
		content_count = _units.Count;
		if (content_count <= items_visible)
        {
			hide_arrow();
        }
		if(content_count > items_visible) 
		{
			
			scroll_amount = view.horizontalScrollBar.value = view.horizontalScrollBar.real_value = 0;
			scroll_value = (1f/(float)(content_count - items_visible));
		}
		else
		{
			view.MoveRelative(new Vector3(313f - (float)(content_count*45), 0, 0));
		}
		// Cleared so Update does not start scrolling when the dialog opens.
		scroll_amount = 0;
	}

    /// <summary>
    /// Adds one cell per class, showing its count, and records it in _units for the scroll count.
    /// </summary>
    void fill_attacked_item_grid(GameObject prefab, Dictionary<Baseclass, int> items)
    {
        foreach (KeyValuePair<Baseclass, int> v in items)
        {
            GameObject new_item = NGUITools.AddChild(units_used_grid.gameObject, prefab);
            WinDialogUnitItem unit = new_item.GetComponent<WinDialogUnitItem>();
            unit.init(v.Key, v.Value);
            _units.Add(unit);
        }
    }

    /// <summary>
    /// Names containing "Scroll" go into the second row at y -45 and the rest at y 0; each add
    /// re-centres its whole row.
    /// </summary>
    private void add_loot_item(string item_name, int count, string color = "[ffffff]")
	{
		GameObject prefab = ResourcesManager.GetPrefab("UIItems/WinDialogLootIcon") as GameObject;
		GameObject new_item = NGUITools.AddChild(loot_object_anhor, prefab);
		WinDialogLootIcon item = new_item.GetComponent<WinDialogLootIcon>();
		
		item.init(item_name, count, color);
        if (!item_name.Contains("Scroll"))
        {
		_loot.Add(item);
		reposition_loot(_loot, 0);
    	}
    	else
    	{
    		_effects_loot.Add(item);
			reposition_loot(_effects_loot, -45);
    	}
	}
	
	/// <summary>
	/// Places icons left to right, centred on x 0. Example: widths 40 and 60 give a total of 100,
	/// so they sit at -50 and -10.
	/// </summary>
	private void reposition_loot(List<WinDialogLootIcon> loot, float marginY)
	{
		float total_width = 0;
		float start_margin = 0;
		
		foreach (WinDialogLootIcon v in loot)
		{
			total_width += v.Width;	
		}
		
		start_margin -= total_width/2f;
		
		for (int i = 0; i < loot.Count; i++)
		{
			loot[i].transform.localPosition = new Vector3(start_margin, marginY, 0);
			start_margin += loot[i].Width;
		}
		
		
	}

	private void on_ok()
	{
		close();
		Config.scene.return_home();
	}
	
	public override void on_back()
	{
		on_ok();	
	}
	
	
	public override bool animate 
	{
		get
		{
			return true;
		}
	}
	
	protected float scroll_value;
	protected float scroll_amount;
	
	private bool _hide_right_scroll = false;
	
	public UIScrollView view;
	
	protected int items_visible = 7;
	protected int content_count;
	
	public UIButtonMessage btn_left;
	public UIButtonMessage btn_right;
	
	/// <summary>
	/// Ignored while a scroll is in progress. It goes back to the previous step boundary, or one
	/// step further when within the first quarter of a step. Example: step 1/3 at 0.4 has mod 0.067
	/// &lt; 0.083, so it moves -0.4 to 0.
	/// </summary>
	public void on_scroll_left()
	{
		if (scroll_amount == 0)
		{
			float mod = view.horizontalScrollBar.value % scroll_value; 
			scroll_amount -= (mod < (scroll_value*0.25f)) ? (scroll_value + mod) : mod;
		}
	}
	
	/// <summary>
	/// Ignored while scrolling. It moves to the next step boundary, or one step past it when
	/// already in the last quarter. Example: step 1/3 at 0.3 has mod 0.3 &gt; 0.25, so it moves
	/// 0.367 to 0.667.
	/// </summary>
	public void on_scroll_right()
	{
		if (scroll_amount == 0)
		{
			float mod = view.horizontalScrollBar.value % scroll_value; 
			scroll_amount += scroll_value + ((mod > (scroll_value*0.75f)) ? (scroll_value - mod) : -mod);
		}
	}
	
	void Update()
	{
		if(scroll_amount != 0)
		{
			// The sign of scroll_amount sets the direction; the last frame is clamped to the
			// remainder so the target is not overshot.
			float delta = scroll_speed * scroll_value * Mathf.Sign(scroll_amount) * Time.deltaTime;
		
			if(Mathf.Abs(scroll_amount) - Mathf.Abs(delta) < 0) delta = scroll_amount;
		
			view.horizontalScrollBar.value += delta;
		
			// Reaching either end of the bar ends the scroll, even if part of the amount is left.
			if (view.horizontalScrollBar.value >= 1f || view.horizontalScrollBar.value <= 0 )
				scroll_amount = 0f;
			else
				scroll_amount -= delta;
			
			// real_value is kept equal to value because scroll_check reads real_value.
			view.horizontalScrollBar.real_value = view.horizontalScrollBar.value;
		}
		
		if(content_count >= items_visible)
		{
			scroll_check();
		}
	}
	
	/// <summary>
	/// The right arrow hides at 0.99 or above and the left arrow below 0.01; otherwise each shows
	/// only when there are more items than fit.
	/// </summary>
	protected void scroll_check()
	{
		if (view.horizontalScrollBar.real_value >= 0.99f)
    	{
    		btn_right.gameObject.SetActive(false);
    	}
    	else  if (view.shouldMoveHorizontally && content_count > items_visible)
    	{
			btn_right.gameObject.SetActive(true);
    	}
    	
    	if (view.horizontalScrollBar.real_value < 0.01f)
    	{
    		btn_left.gameObject.SetActive(false);
    	}
    	else
    	{
			btn_left.gameObject.SetActive((1 == 1f) && content_count > items_visible);
    	}
	}

	/// <summary>
	/// Hides both arrows, but only when btn_left is assigned.
	/// </summary>
	public void hide_arrow()
	{
		if (btn_left)
		{
			btn_left.gameObject.SetActive(false);
			btn_right.gameObject.SetActive(false);
	}
}
}
