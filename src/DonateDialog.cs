/*
 * Lets the viewer donate units of their own race to a chat post and shows how many they have given
 * against a shared cap. init_dialog needs post_id as a boxed int and chat_line, then lays out one
 * item per eligible unit. refresh counts this viewer's donations from the chat line, updates each
 * item and closes the dialog once the cap is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class DonateDialog : GenericBaseDialog<DonateDialog> {
	
	public UIButtonMessage close_btn;
	public UILabel title, count;
	public UIGrid items_container;
	
	List<DonateUnitItem> _items;
	int _post_id;
	ChatLine _line;
	
	public static string get_prefab_path() {
		return "Dialogs/DonateDialog";
	}
	
	public override void init_dialog (Hashtable param) {
		setup_button(close_btn, "close");
		_post_id = (int)param["post_id"];
		_line = param["chat_line"] as ChatLine;
		_items = new List<DonateUnitItem>();
		
		title.text = LanguageManager.get_key("donate_dialog_title");
		
		UnityEngine.GameObject cycle_item_pref = ResourcesManager.GetPrefab("UIItems/DonateUnitItem") as UnityEngine.GameObject;
		List<Baseclass> units = ObjectsList.get_units_by_race(Config.app_user.race);
		units.Sort((Baseclass u1, Baseclass u2) => {
			// Ascending by _sort_id, so 3 comes before 7 because 3 - 7 is negative.
			return u1.get_param<int>("_sort_id") - u2.get_param<int>("_sort_id");
		});
		foreach (Baseclass u in units) {
			int sortl_id = u.get_param<int>("_sort_id");
			// Units with sort id 999 are left out, as are units DonateUnitItem.check rejects for
			// the line's remaining capacity.
			if (sortl_id == 999) {
				continue;
			}
			
			if (!DonateUnitItem.check (u, _line.capacity_avaliable)) {
				continue;
			}
			
			UnityEngine.GameObject go = NGUITools.AddChild(items_container.gameObject, cycle_item_pref) as UnityEngine.GameObject;
			go.name = sortl_id.ToString();
			DonateUnitItem item = go.GetComponent<DonateUnitItem>();
			item.init (u, _post_id, _line.user_id);
			
			// Renames the object to one letter counted from 'A' by its sort id, so sort id 2
			// becomes 'C'.
			item.name = string.Empty + ((char)(65 + int.Parse(item.name)));
			
			_items.Add (item);
		}
		
		items_container.repositionNow = true;
		
		refresh();
	}
	
	public override void refresh () {
		string viewer_id = Config.viewer_id.ToString();
		ArrayList data = null;
		if (_line.donate_data.ContainsKey(viewer_id)) {
			data = _line.donate_data[viewer_id] as ArrayList;
		}
		
		int total = 0;
		List<Baseclass> units = ObjectsList.get_units_by_race(Config.app_user.race);
		sbyte done_units = 0;
		foreach (Baseclass unit in units) {
			int n = 0, class_id = unit.class_id;
			bool bl = false;
			if (data != null) {
				// Each donation record is a list whose first element is a unit class id; records
				// [5], [5], [7] give n = 2 for class 5 and a total of 3.
				foreach (ArrayList d in data) {
					if ((int)d[0] == class_id) {
						n++;
						bl = true;
					}
				}
			}
			if (bl) {
				total += n;
				for (int i = 0, sz = _items.Count; i < sz; i++) {
					if (_items[i].unit_bc.class_id == class_id) {
						_items[i].refresh(n, _line.capacity_avaliable);
						done_units++;
					}
				}
			} else {
				// Units without donations reset only the first matching item to zero.
				for (int i = 0, sz = _items.Count; i < sz; i++) {
					if (_items[i].unit_bc.class_id == class_id) {
						_items[i].refresh(0, _line.capacity_avaliable);
						break;
					}
				}
			}
		}
		
		count.text = total.ToString() + "/" + SharedConfig.max_donate_cnt.ToString();
		
		if (total >= SharedConfig.max_donate_cnt) {
			close();
		} 
	}
	
	public override bool animate {
		get {
			return true;
		}
	}
}
