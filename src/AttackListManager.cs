/*
 * Holds the player's battle log entries, which Load_attacks_all replaces wholesale and
 * add_attack_to_list and update_log extend or patch one at a time. Each entry carries a flag from
 * ItemFlag, and the enumerators filter on it; all_defences takes both new and already seen
 * defences. When a reload contains new defences, buildings are set burning with a chance taken
 * from the highest destroyed value, and a dialog that leads to the inbox opens. The one-shot
 * on_load callback then fires and is cleared, and the log is marked loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackListManager {
	public enum ItemFlag{		
		NewDefence = 0,
		Defence = 1,
		Attack = 2,
		TrainingAttack = 3,
		TrainingDefence = 4,
	}
	
    private static List<AttackListItemBase> _attacks;
    public static SimpleDelegate on_load;
	private static bool _loaded = false;
	private static int new_battles;
				
    static AttackListManager() {
        _attacks = new List<AttackListItemBase>();
    }

    public static void Load_attacks_all(Hashtable attacksList) {
        _attacks.Clear();
        new_battles = 0;
		
		// Stays -1 when no new defence carries a destroyed value, so the fire check never passes;
		// a value of 40 gives each building about a 40% chance to burn.
		int destroyed = -1;
		
		if (attacksList != null) {
			foreach(DictionaryEntry de in attacksList) {
				Hashtable data = de.Value as Hashtable;
	            AttackListItemBase item = AttackListItemBase.from_json_data(data);
	            _attacks.Add(item);
			
				// Flag 0 is ItemFlag.NewDefence; only these entries count toward new_battles and
				// report a defend_base quest event when Success is 1.
				if (item.Flag == 0) {
	                new_battles++;
								
					if (data.ContainsKey("destroyed")) {
						int item_destroyed = int.Parse(data["destroyed"].ToString());
						if (destroyed < item_destroyed) {
							destroyed = item_destroyed;
						}
					}
					
	                if (item.Success == 1) {						
						QuestManager.add_event("defend_base", string.Empty, 1, 0, "add");						
	                }
	            }
			}
        }
		
		if (new_battles > 0) {
			foreach (ObjectBase o in Config.field._id_to_object.Values) {
				if (!o.is_wall && o.is_building && !o.is_natural) {
					if ((UnityEngine.Random.value*100) < destroyed) {
						BuildingBase bb = o as BuildingBase;				
						bb.play_destroy_fire(UnityEngine.Random.Range(5f, 15f));								
					}
				}
			}
			
			Hashtable dialog_data = new Hashtable();
			dialog_data.Add("on_ok", new SimpleDelegate(on_attack));
			GenericBaseDialog<NewBattleDialog>.show_dialog(dialog_data);
		} 
		
        if (on_load != null) {
            on_load();
            // Cleared after the call, so a later reload does not run it again.
            on_load = null;
        }
		
		_loaded = true;
    }
	
	public static void add_attack_to_list(Hashtable attack_data) {
		AttackListItemBase item = AttackListItemBase.from_json_data(attack_data);
        _attacks.Add(item);
	}
	public static void update_log(Hashtable record) {
		int id = int.Parse(record["id"].ToString());
		
		foreach (AttackListItemBase attack in _attacks) {
			// Every entry with a matching DbId is refreshed; if none matches, the list is
			// unchanged.
			if (attack.DbId == id) {
				attack.from_hash(record);
			}
		}
	}

    private static void on_attack() {		
		Hashtable data = new Hashtable();
		data.Add("on_deffence", true);
		GenericBaseDialog<InboxDialog>.show_dialog(data);
    }
	
	public static IEnumerable all_attacks() {
		foreach (AttackListItemBase attack in _attacks) {
			if (attack.Flag == (int)ItemFlag.Attack) {
				yield return attack;
			}
		}
	}
	
	public static IEnumerable new_attacks() {
		foreach (AttackListItemBase attack in _attacks) {
			if (attack.Flag == (int)ItemFlag.NewDefence) {
				yield return attack;
			}
		}
	}
	
	public static IEnumerable all_defences() {
		foreach (AttackListItemBase attack in _attacks) {
			if (attack.Flag <= (int)ItemFlag.Defence) {
				yield return attack;
			}
		}
	}	
	
	public static IEnumerable all_trainings() {
		foreach (AttackListItemBase attack in _attacks) {
			if (attack.IsTraining) {
				yield return attack;
			}
		}
	}	
	
	public static bool IsLoaded { get {return _loaded;}	}
	
	/// <summary>
	/// Holds the number of new defences from the last load, not the number of attacks; the setter
	/// lets callers overwrite it.
	/// </summary>
	public static int attacks_count {
		get {return new_battles;}
		set {new_battles = value;}
	}	
} // class AttackListManager
