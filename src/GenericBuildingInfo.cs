/*
 * Fills a BuildingInfoDialog with level data for buildings whose level is encoded in the item
 * name. A name without "Level" counts as level 1; otherwise the digits after its last 'l' give the
 * level. The constructor derives the current level, finds the max level by following the produce
 * chain, and clears has_upgrade at max. It also caches the next and max level classes. set_param
 * and show_title write these into the dialog, and subclasses may override them and refresh.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class GenericBuildingInfo
{
    protected BuildingInfoDialog dialog;
	protected BuildingBase 	building;
    protected Baseclass base_class;
    
    protected int current_level;
    
    protected Baseclass next_level_baseclass;
    
    protected Baseclass max_level_baseclass;
    
    protected int max_level;

    public GenericBuildingInfo (BuildingInfoDialog dialog, Baseclass base_class)
    {
        this.dialog = dialog;
        this.base_class = base_class;
        // Example: "TowerLevel3" gives 3, because the text after the last 'l' is "3".
        current_level = get_level_from_name (base_class.item_name);
        max_level = calculate_max_level ();
        if (current_level >= max_level) {
            this.dialog.has_upgrade = false;
        }
        
        // get_baseclass clamps to max_level, so at max level the next class is the max-level
        // class.
        next_level_baseclass = get_baseclass (base_class.item_name, current_level + 1);
        max_level_baseclass = get_baseclass (base_class.item_name, max_level);
    }
	
	public GenericBuildingInfo (BuildingInfoDialog dialog, Baseclass base_class , BuildingBase building) : this (dialog , base_class) {
		this.building = building;
	}
	
    
    public virtual void set_param ()
    {
        // Time is shown only below max, using the next level's stage_length.
        if (current_level < max_level)
            dialog.time_value.text = StringHelper.seconds_to_time (ObjectBase.class_baseclass_from_name (get_name_from_level (current_level + 1)).stage_length, 4, false);
        
        dialog.description_label.text = base_class.description;
        // The final numeric argument is the max-level hitpoints while an upgrade exists, otherwise
        // the current hitpoints.
        dialog.setup_bar (null, LanguageManager.get_key ("unit_info_dialog_hitpoints"), base_class.hitpoints, next_level_baseclass.hitpoints, 0, (dialog.has_upgrade) ? max_level_baseclass.hitpoints : base_class.hitpoints, "icon_hp");
    }
    
    public virtual void show_title ()
    {
        StringBuilder sb = new StringBuilder ();
        // Puts the translated "level" word between name and number. With an upgrade it shows the
        // next level, so level 2 displays 3.
        sb.AppendFormat ("{0} {2} {1}", base_class.name, (dialog.has_upgrade) ? (current_level + 1).ToString () : current_level.ToString (), LanguageManager.get_key ("level"));
        dialog.title.text = sb.ToString ();
    }

    public int CurrentLevel {
        get {
            return current_level;
        }
    }

    public int get_costs (int level)
    {
        Hashtable h = new Hashtable ();
        // Level 1 or below uses this class's costs. For higher levels, if no class matches the
        // name, h stays empty and the method returns 0.
        if (level <= 1) {
            h = Config.reward_manager.get_drop ("create", base_class.costs, 1);
        } else {
            Baseclass c = ObjectBase.class_baseclass_from_name (get_name_from_level (level));
            if (c != null) {
                h = Config.reward_manager.get_drop ("create", c.costs, 1);
            }
        }
        if (!h.ContainsKey ("money"))
            return 0;//	Legacy support
        // Negates the drop's money entry: a value of -500 returns 500.
        return -(int)h ["money"];
    }

    public int NextLevelUpgradeHqRequire {
        get {
            // 0 when there is no next-level class.
            return (next_level_baseclass != null) ? next_level_baseclass.require_hg_level : 0;
        }
    }

    private float get_hitpoints (string name, int level)
    {
        if (level <= 1)
            return base_class.hitpoints;
        // Levels above max_level are clamped down to it.
        if (level > max_level)
            level = max_level;
        bool has_level = name.Contains ("Level");
        StringBuilder sb = new StringBuilder (name);
        // Example: "WallLevel2" at level 4 has "2" replaced, giving "WallLevel4"; "Wall" gets
        // "Level4" appended.
        if (has_level)
            sb.Replace (name.Substring (name.LastIndexOf ('l') + 1), level.ToString ());
        else
            sb.Append ("Level" + level.ToString ());
        return ObjectBase.class_baseclass_from_name (sb.ToString ()).hitpoints;
    }

    /// <summary>
    /// Same name rewrite as get_hitpoints, but returns the class; level 1 or below returns this
    /// info's own class.
    /// </summary>
    protected Baseclass get_baseclass (string name, int level)
    {
        if (level <= 1)
            return base_class;
        if (level > max_level)
            level = max_level;
        bool has_level = name.Contains ("Level");
        StringBuilder sb = new StringBuilder (name);
        if (has_level)
            sb.Replace (name.Substring (name.LastIndexOf ('l') + 1), level.ToString ());
        else if (level > 1)
            sb.Append ("Level" + level.ToString ());

        return ObjectBase.class_baseclass_from_name (sb.ToString ());
    }

    /// <summary>
    /// Unlike get_baseclass, this does not clamp to max_level.
    /// </summary>
    protected string get_name_from_level (int level)
    {
        if (level <= 1)
            return base_class.item_name;
        
        StringBuilder sb = new StringBuilder (base_class.item_name);
        if (base_class.item_name.Contains ("Level"))
            sb.Replace (base_class.item_name.Substring (base_class.item_name.LastIndexOf ('l') + 1), level.ToString ());
        else
            sb.AppendFormat ("{0}{1}", "Level", level.ToString ());

        return sb.ToString ();
    }
    
    /// <summary>
    /// Walks produce links until one is null; the last name's level is the max. Example: Wall
    /// produces WallLevel2, which produces WallLevel3, which produces nothing, giving 3.
    /// </summary>
    protected int calculate_max_level ()
    {
        string name = base_class.item_name;
        string produce = base_class.produce;
        while (produce != null) {
            name = produce;
            produce = ObjectBase.class_baseclass_from_name (produce).produce;
        }
        return get_level_from_name (name);
    }

    protected int get_level_from_name (string name)
    {
        bool has_level = name.Contains ("Level");
        if (!has_level)
            return 1;
        return System.Convert.ToInt32 (name.Substring (name.LastIndexOf ('l') + 1));
    }
	
	/// <summary>
	/// Empty here; subclasses may override it.
	/// </summary>
	public virtual void refresh () {
		
	}

}
