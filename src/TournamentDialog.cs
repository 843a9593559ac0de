/*
 * Shows the active tournament: its title, conditions, countdown, prizes, a ranked list of
 * participants and the player's own row. init_dialog hides the object and starts a load with
 * on_loaded as the callback, then fills the fixed labels from TournamentManager. show does nothing
 * while the object is inactive, so the dialog appears only after on_loaded reactivates it and
 * calls show. refresh fills the prize values and the player row, and Update rewrites the countdown
 * every frame.
 */
using System.Collections;
using UnityEngine;

public class TournamentDialog : GenericBaseDialog<TournamentDialog>
{
	//  variables  
	public UILabel title;
	public UILabel conditions_title;
	public UILabel conditions_text;
	
	public UILabel end_time_label;
	public UILabel prize_title;
	public UILabel prize_1;
	public UILabel prize_2;
	public UILabel prize_3;
	public UILabel prize_4;
	public UILabel prize_5;
	
	public UILabel prize_1_value;
	public UILabel prize_2_value;
	public UILabel prize_3_value;
	public UILabel prize_4_value;
	public UILabel prize_5_value;
	
	public UIButtonMessage close_btn;
	public TournamentListItem player_item;
	
	public UIGrid grid;
	public UIScrollView view;
	
	public static string get_prefab_path()
	{
		return "Dialogs/TournamentDialog";
	}
	//  public defs  
	public override void init_dialog(Hashtable param)
	{
		// Hidden and flagged as loading until on_loaded reverses both.
		gameObject.SetActive(false);
		is_loading = true;
		player_item.gameObject.SetActive(false);
		
		TournamentManager.load_tournament(on_loaded);
		
		setup_button(close_btn, "close");
		end_time_label.text = LanguageManager.get_key("tournament_dialog_end_time_text",
			StringHelper.seconds_to_time(TournamentManager.seconds_left, 2, false));
		
		conditions_title.text = LanguageManager.get_key("tournament_dialog_condition_title");
		// The tournament's desc and name entries are themselves localization keys, so they are
		// looked up again before display.
		conditions_text.text = LanguageManager.get_key((string) TournamentManager.active_tournament["desc"]);
		
		prize_title.text = LanguageManager.get_key("tournament_dialog_prize");
		
		title.text = LanguageManager.get_key("tournament_dialog_title",
			LanguageManager.get_key((string) TournamentManager.active_tournament["name"]));
	}
	
	//  unity defs  
	public void Update()
	{
		// Checked in priority order: a starting tournament shows the starting text even if
		// tournament_active is also set, then the remaining time, and otherwise the ended text.
		if (TournamentManager.is_starting) {
			end_time_label.text = LanguageManager.get_key("tournament_starting_label");
		} else if (TournamentManager.tournament_active) {
			end_time_label.text = LanguageManager.get_key("tournament_dialog_end_time_text",
				StringHelper.seconds_to_time(TournamentManager.seconds_left, 2, false));
		} else {
			end_time_label.text = LanguageManager.get_key("tournament_dialog_end_text");
		}
	}
	
	public override void show()
	{
		if (!gameObject.activeSelf) {
			return;
		}
		
		base.show();
	}
	
	//  private defs  
	private void on_loaded()
	{
		gameObject.SetActive(true);
		is_loading = false;
		show();
		
		GameObject button_prefab = ResourcesManager.GetPrefab("UIItems/TournamentListItem") as GameObject;
		foreach (TournamentUser user in TournamentManager.get_users()) {
			GameObject go = NGUITools.AddChild(grid.gameObject, button_prefab);
			// Each list item is named by the user's place number.
			go.name = user.place.ToString();
			go.GetComponent<TournamentListItem>().init(user);
		}
		
		// Lays out the newly added children, then moves the scroll view back to its start.
		grid.Reposition();
		view.ResetPosition(true);
	}
	
	public override void refresh()
	{
		base.refresh();
		
		prize_1_value.text = TournamentManager.get_reward_string_for_place(1);
		prize_2_value.text = TournamentManager.get_reward_string_for_place(2);
		prize_3_value.text = TournamentManager.get_reward_string_for_place(3);
		prize_4_value.text = TournamentManager.get_reward_string_for_place(4);
		// Rows one to four show places 1 to 4, while the fifth row reads the reward for place 11.
		prize_5_value.text = TournamentManager.get_reward_string_for_place(11);
		
		// The player's row is hidden while the tournament is starting; otherwise it is shown and
		// re-initialised from player_user on every refresh.
		if (TournamentManager.is_starting) {
			player_item.gameObject.SetActive(false);
		} else {
			player_item.gameObject.SetActive(true);
			player_item.init(TournamentManager.player_user());
		}
	}
	
	public override bool IsFullScreen { get { return true; } }
}
