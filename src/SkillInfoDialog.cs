/*
 * Shows a full-screen card for a unit's skills. init_dialog builds a skill instance for each entry
 * of the unit class's "_skills" table, orders the skills by the level at which each unlocks, and
 * selects the skill passed in. change_skill then enlarges the selected icon and background and
 * fills the name, description, unlock notice and parameter rows. The skill buttons switch the
 * selection, or act as back when the selected skill is tapped again. The 3D unit model passed in
 * is shown, spun by the scroller, and destroyed on close unless the dialog was left through
 * on_back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillInfoDialog : GenericBaseDialog<SkillInfoDialog>
{
	// -------------------------------------------------------------------------
	#region Static

	public static string get_prefab_path()
	{
		return "Dialogs/SkillInfoDialog";
	}
	
	#endregion

	// -------------------------------------------------------------------------
	#region Fields
	
	public UIButtonMessage close_btn;
	public UIButtonMessage back_btn;
	public UIButtonMessage [] skill_buttons;
	public UIButtonMessage[] touch_close_buttons;
	public UILabel title;
	public IconInstaller icon;
	public IconInstaller icon_2;
	public IconInstaller icon_3;
	public IconInstaller icon_4;
	public UISprite[] bg;
	public UILabel skill_description;
	public UILabel skill_name;
	public UILabel label_back;
	public UnitInfoScroll scroller;
	public Transform[] parameters;
	public Transform skills_container;
	public UILabel upgrade_on_lvl;

	/// <summary>
	/// Unlock level of each skill, kept parallel to skill; sort swaps both arrays together so a
	/// skill never loses its level.
	/// </summary>
	private int[] indx;
	private SkillBase[] skill;
	private Transform unit;
    /// <summary>
    /// Index of the selected skill in skill and indx; it also decides which skill button acts as
    /// back.
    /// </summary>
    private int current;
	private int skill_level;
	/// <summary>
	/// Set only by on_back; tells OnDestroy to leave the unit model alive.
	/// </summary>
	private bool is_return;
	private bool is_hero;
	/// <summary>
	/// Number of skills. The code expects three or four: Start, change_skill and sort use the
	/// fourth slot only when this is 4.
	/// </summary>
	private int _count;

	protected Rotator _unit_rotator;

	#endregion
	
	// -------------------------------------------------------------------------
	#region Methods

	#region Events

	public override void Start ()
	{
		// Relies on init_dialog having already set _count; for any value other than 4 the fourth
		// skill button is hidden.
		base.Start ();
		this.setup_button(this.close_btn, "close_dialog");
		this.setup_button(this.back_btn, "on_skill_back");
		this.setup_button(this.skill_buttons[0], "press_skill");
		this.setup_button(this.skill_buttons[1], "press_skill_2");
		this.setup_button(this.skill_buttons[2], "press_skill_3");
		if (_count == 4) 
			this.setup_button(this.skill_buttons[3], "press_skill_4");
		else 
			skill_buttons[3].gameObject.SetActive(false);

		this.title.text = LanguageManager.get_key("skill_dialog_title");
		this.label_back.text = LanguageManager.get_key("back");
		
		foreach (UIButtonMessage btn in touch_close_buttons)
			setup_button(btn, "on_back");

		scroller.on_scroll += on_unit_scroll;
	}

	private void on_skill_back()
	{
		this.on_back();
		// After stepping back, a UnitInfoDialog left on top is closed as well, so this back leaves
		// both dialogs.
		if (Config.gui_manager.get_current_dialog() is UnitInfoDialog) 
		{
			Config.gui_manager.get_current_dialog().close();
		}
	}
	
	protected void on_unit_scroll(float delta)
	{
		// Scroll delta is damped by four, so a delta of 20 spins the model with a force of 5.
		_unit_rotator.add_force(delta / 4f);
	}
	
	public override void show()
	{
		if (this.unit != null)
		{
			// The model is forced active and idle now; the handlers below keep it in step with the
			// dialog, showing it again with the idle clip when the dialog becomes active and
			// hiding it when the dialog hides.
			if(!unit.gameObject.activeSelf)
				unit.gameObject.SetActive(true);
			unit.GetComponent<UnitAnimation>().play_idle();	
			
			this.on_active += delegate(BaseDialog dlg) {
				this.unit.gameObject.SetActive(true);
				this.unit.animation.Play("idle");
			};
			
			this.on_hide += delegate(BaseDialog dlg) {
				this.unit.gameObject.SetActive(false);
			};
		}
	}
	
	#endregion

	// -------------------------------------------------------------------------
	
	public override void init_dialog (Hashtable param)
	{
		Hashtable skills = new Hashtable();		
		Baseclass base_class = param["base_class"] as Baseclass;
		skills = base_class.get_param<Hashtable>("_skills");
		_count = skills.Count;
		skill = new SkillBase[_count];
		indx = new int[_count];
		int i = 0;	
		// Defaults to 0 when the caller gives no level; each skill instance receives it through
		// set_fake_attributes.
		int curr_level = RtsHash.get_int(param, "skill_level", 0);

		// Hashtable order is not defined, so skills arrive in arbitrary order and are sorted
		// afterwards. Each value is the unlock level and is cast to int.
		foreach (DictionaryEntry entry in skills) 
		{
			indx[i] = (int)entry.Value;
			skill[i] = DataListBase<SkillsList, Baseclass>.get_by_name(entry.Key.ToString()).get_new_class_instance() as SkillBase;
			skill[i].set_fake_attributes(base_class, curr_level);
			i++;
		}

		this.sort(this.indx, this.skill);	

		// The skill passed in is found by class name; it must be one of the unit's skills,
		// otherwise current ends equal to _count, outside the arrays.
		string this_name = (param["skill"] as SkillBase).base_class.name;
		current = 0;
		while (current < _count)
		{
			if (this_name.Equals(this.skill[current].base_class.name))
				break;
			current++;
		}

		this.unit = param["unit"] as Transform;		
	
		// Hero classes shift the skill row 51 units left and, in change_skill, use a different
		// unlock message.
		is_hero = base_class.tag.Contains("hero");		
		if (is_hero)
			this.skills_container.localPosition += new Vector3(-51, 0, 0);
		
		// Passing true makes change_skill load each icon sprite; later switches only rescale the
		// icons.
		this.change_skill(current, true);
		
		// The caller must pass the unit; the rotator added here is what on_unit_scroll pushes.
		_unit_rotator = unit.gameObject.AddOrGetComponent<Rotator>();
	}

	private void change_skill(int _skill_number, bool setup = false)
	{
		// All parameter slots are cleared first so that setup_param can fill them from the first
		// inactive slot onward.
		hide_params();
		current = _skill_number;
		skill_level = indx[current];		
		string id = this.skill[0].base_class.get_param<string>("_icon");
		// The selected icon is 135 wide on depth 3 and the others are 72 wide on depth 1; with
		// current = 1 only icon_2 grows. icon_N always shows skill[N-1] in sorted order.
		icon.reliativeWidth = (current != 0) ? 72 : 135;
		icon.depth = (current != 0) ? 1 : 3;
		if (setup) 
			icon.SetupIcon(id, Config.gui_manager.icons_atlas);
		else
			icon.RefreshIconScale();
		
		id = this.skill[1].base_class.get_param<string>("_icon");
		icon_2.reliativeWidth = (current != 1) ? 72 : 135;
		icon_2.depth = (current != 1) ? 1 : 3;
		if (setup) 
			icon_2.SetupIcon(id, Config.gui_manager.icons_atlas);
		else 
			icon_2.RefreshIconScale();

		id = this.skill[2].base_class.get_param<string>("_icon");
		icon_3.reliativeWidth = (current != 2) ? 72 : 135;
		icon_3.depth = (current != 2) ? 1 : 3;
		if (setup) 
			icon_3.SetupIcon(id, Config.gui_manager.icons_atlas);
		else 
			icon_3.RefreshIconScale();

		if (_count == 4)
		{
			id = this.skill[3].base_class.get_param<string>("_icon");
			icon_4.reliativeWidth = (current != 3) ? 72 : 135;
			icon_4.depth = (current != 3) ? 1 : 3;
			if (setup) 
				icon_4.SetupIcon(id, Config.gui_manager.icons_atlas);
			else 
				icon_4.RefreshIconScale();
		}

		// Backgrounds follow the same rule: the selected slot is 170 wide on depth 2, and the rest
		// are 102 wide on depth 0.
		for (var i = 0; i < _count; i++) 
		{
			bg[i].scale_reliative_width((i != current) ? 102 : 170);
			bg[i].depth = (i != current) ? 0 : 2;
		}

		skill_description.text = this.skill[current].base_class.description;
		skill_name.text = this.skill[current].base_class.name;
		// A level above 0 means the skill opens later; the level is inserted into the localized
		// notice, so level 5 puts "5" into the text.
		if (skill_level > 0) 
		{
			upgrade_on_lvl.gameObject.SetActive(true);
			upgrade_on_lvl.text = LanguageManager.get_key(is_hero ? "need_powerups_for_open_skill" : "skill_dialog_unlock", new object[]{skill_level.ToString()});
		}
		else
			upgrade_on_lvl.cachedGameObject.SetActive(false);
		
		// Each description entry takes the next free parameter slot, and entries beyond the number
		// of slots are not shown.
		List<SkillDescriptionParameter> param = skill[current].get_skill_description();

		for (int i = 0; i < param.Count; i++) 
		{
			setup_param(param[i].name, param[i].value);
		}
	}
	
	/// <summary>
	/// Bubble sort by unlock level over the first three entries, plus the fourth when _count is 4;
	/// it repeats passes until one makes no swap. For example, levels [5, 0, 3] become [0, 5, 3]
	/// and then [0, 3, 5] in the first pass, and the second pass changes nothing. It needs at least
	/// three entries.
	/// </summary>
	private void sort(int[] _indx, SkillBase[] _skills) 
	{		
		int temp_indx;
		SkillBase temp_skill;		
		
		bool has_change = true;		
		while(has_change)
		{
			has_change = false;			
			if (_indx[1] < _indx[0]) 
			{				
				temp_indx = _indx[1];	
				_indx[1] = _indx[0];		
				_indx[0] = temp_indx;		
				
				temp_skill = _skills[1];
				_skills[1] = _skills[0];
				_skills[0] = temp_skill;
				has_change = true;
			}
			if (_indx[2] < _indx[1]) 
			{				
				temp_indx = _indx[2];	
				_indx[2] = _indx[1];		
				_indx[1] = temp_indx;		
				
				temp_skill = _skills[2];
				_skills[2] = _skills[1];
				_skills[1] = temp_skill;
				has_change = true;
			}			
			if (_count == 4 && _indx[3] < _indx[2]) 
			{				
				temp_indx = _indx[3];	
				_indx[3] = _indx[2];		
				_indx[2] = temp_indx;		
				
				temp_skill = _skills[3];
				_skills[3] = _skills[2];
				_skills[2] = temp_skill;
				has_change = true;
			}
		}
	}
	
	#region Input
	
	/// <summary>
	/// Tapping the skill that is already selected acts as back, and any other tap selects that
	/// skill; the other three handlers follow the same pattern for their index.
	/// </summary>
	private void press_skill()
	{
		if (current == 0) 
		{
			this.on_back();
			return;
		}
		current = 0;
		change_skill(current);
	}
	
	private void press_skill_2()
	{
		if (current == 1) 
		{
			this.on_back();
			return;
		}
		current = 1;
		change_skill(current);
	}
	
	private void press_skill_3()
	{
		if (current == 2) 
		{
			this.on_back();
			return;
		}
		current = 2;
		change_skill(current);
	}
	
	private void press_skill_4()
	{
		if (current == 3) 
		{
			this.on_back();
			return;
		}
		current = 3;
		change_skill(current);
	}
	
	#endregion

	// -------------------------------------------------------------------------
	
	private void hide_params()
	{
		foreach (Transform parameter in parameters)
			parameter.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Fills the first inactive slot and stops. It relies on hide_params having run, and does
	/// nothing once every slot is active.
	/// </summary>
	private void setup_param(string key, string value)
	{
		foreach (Transform parameter in parameters)
		{
			if (parameter.gameObject.activeSelf)
				continue;
			parameter.gameObject.SetActive(true);
			var k = parameter.Find("param_key_1").GetComponent<UILabel>();
			var v = parameter.Find("param_value_1").GetComponent<UILabel>();
			
			k.text = key;
			v.text = value;
			break;
		}
	}
	
	// -------------------------------------------------------------------------

	public override void on_back ()
	{
		// Marks the exit as a return so that OnDestroy keeps the unit model.
		is_return = true;
		base.on_back ();
	}
	
	public void close_dialog()
	{
		// The model is unregistered from the 3D GUI manager before it is destroyed, and then every
		// dialog is closed.
		Config.gui_3d_manager.remove_object(this.unit);
		Destroy(this.unit.gameObject);
		base.close_all();
	}
	
	private void OnDestroy()
	{
		// The model is destroyed here only when the dialog went away without passing through
		// on_back.
		if (this.unit != null && !is_return)
			Destroy(this.unit.gameObject);
	}
	
	#endregion
	
	// -------------------------------------------------------------------------
	
	public override bool IsFullScreen {
		get{ return true; }
	}
}
