/*
 * Summarises new attacks received. init_dialog adds one row per new attack and totals their rating
 * and essence changes. It also records the rating from before those changes. Closing through OK or
 * the close button stores that older rating so league changes can be checked. Only OK also runs
 * the optional "on_ok" callback, and only when no league change is reported.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Linq;

public class NewBattleDialog : GenericBaseDialog<NewBattleDialog>
{
	public UIButtonMessage close_btn;
	public UIButtonMessage ok_btn;
	public UILabel title;
	public UILabel text;
	public UILabel score;
	public UILabel essence;

	public UIScrollView view;
	public UIGrid items_container;

	private int old_rating;

	public static string get_prefab_path()
	{
		return "Dialogs/NewBattleDialog";
	}

	public override void Start()
	{
		setup_button(close_btn, "close_and_check");
		setup_button(ok_btn, "on_ok", LanguageManager.get_key("OK"), "text");
		title.text							= LanguageManager.get_key("new_battle_dlg_title");
		text.text							= LanguageManager.get_key("new_battle_dlg_text");
	}

	SimpleDelegate							_callback;

	public override void init_dialog(Hashtable param)
	{
		var prefab							= ResourcesManager.GetPrefab("UIItems/NewBattleDialogItem") as GameObject;
		int score							= 0;
		int essence							= 0;
		// param must be non-null here; the callback is optional.
		if (param.Contains("on_ok"))
			_callback						= param["on_ok"] as SimpleDelegate;

		foreach (AttackListItemBase data in AttackListManager.new_attacks())
		{
			var item						= NGUITools.AddChild(items_container.gameObject, prefab);
			var item_to						= item.GetComponent<NewBattleDialogItem>();
			item_to.init(data);
			score							+= data.Rating;
			essence							+= data.Money;
		}
		// Negative totals are red and others green. A positive total gets "+"; for example,
		// ratings of 5 and -8 give a red "-3".
		var color							= score < 0 ? "[ff0000]" : "[00ff00]";
		this.score.text						= LanguageManager.get_key("new_battle_dlg_score", new object[] { color, score <= 0 ? score.ToString() : "+" + score.ToString() });
		color								= "[ff0000]";
		var cost							= StringHelper.format_cost(essence, " ");
		// Essence is always red, with "-" added for positive amounts.
		this.essence.text					= LanguageManager.get_key("new_battle_dlg_essence", new object[] { color, essence <= 0 ? cost : "-" + cost });
		// The grid is laid out after all rows are added, and the scroll view is reset to its
		// start.
		items_container.Reposition();
		view.ResetPosition(true);
		// This is the rating before these attacks; for example, a current 1000 with a +15 total
		// gives 985.
		old_rating							= (int)Config.app_user.rating - score;
	}

	private void on_ok()
	{
		Config.app_user.old_rating			= old_rating;
		// The callback is skipped when check_league_changes returns true.
		if (_callback != null && !Config.app_user.check_league_changes())
			_callback();
		close();
	}

	public override bool animate
	{
		get
		{
			return true;
		}
	}

    public void close_and_check() {
        // Closes every dialog and checks the league without running the callback.
        Config.gui_manager.close_all_dialogs();
        Config.app_user.old_rating = old_rating;
        Config.app_user.check_league_changes();
	}
}
