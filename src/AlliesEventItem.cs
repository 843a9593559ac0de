/*
 * Event dialog entry that sets a localized description using the event's bonus percentage and
 * opens the gold shop dialog when its buy button is clicked.
 */
using UnityEngine;

/// <summary>
/// Allies Event Dialog Item.
/// </summary>
public class AlliesEventItem : EventDialogBaseUI
{
	public UILabel buy_gold_label;
	public UIButtonMessage buy_gold_bt;
	// Initialization
	public override void on_init()
	{
		setup_button(buy_gold_bt, "on_click");
		
		// Text
		buy_gold_label.text = LanguageManager.get_key("buy_gold");
		description_label.text = LanguageManager.get_key(_data["desc"].ToString(), _data["bonus_percents"]);
	}
	
	void on_click()
	{
		GenericBaseDialog<GoldsShopDialog>.show_dialog() ;
	}	
}
