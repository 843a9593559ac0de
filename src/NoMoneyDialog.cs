/*
 * Shows a prompt when the player lacks money and offers to buy the missing amount, req_money, with
 * gold. init_dialog reads the parameters and can add a shop button. It then picks between a
 * purchase offer and an error text. If a caller's request is pending, on_buy sends it again with a
 * forced purchase amount; otherwise it queues a standalone buy_money command. When gold is short
 * it opens the no-gold dialog instead. Every button path ends by closing the dialog.
 */
using UnityEngine;

public class NoMoneyDialog : GenericBaseDialog<NoMoneyDialog>
{
	public UIButtonMessage close_btn;
	public UIButtonMessage buy_btn;
	public UIButtonMessage buy_money_btn;
	public UISprite buy_gold_bg;
	public UILabel text;
	public UILabel title;

	public long req_money;

	private SimpleDelegate _buy_callback;
	private RequestData _request;

	public static string get_prefab_path ()
	{
		return "Dialogs/NoMoneyDialog";
	}

	public override void Start ()
	{
		setup_button(close_btn, "on_close_money");
	}

	public override void init_dialog (System.Collections.Hashtable param)
	{
		// The money key must hold a boxed long. A missing key or a boxed int makes this unboxing
		// cast throw.
		req_money = (long)param["money"];

		if (param.ContainsKey("buy_callback")) {
			_buy_callback = param["buy_callback"] as SimpleDelegate;
		}
		if (param.ContainsKey("request")) {
			_request = param["request"] as RequestData;
		}

		// Showing the shop shortcut resizes the gold background and moves the buy button to make
		// room for the extra button.
		if (param.ContainsKey("show_buy_money") && (bool)param["show_buy_money"]) {
			buy_money_btn.gameObject.SetActive(true);
			buy_gold_bg.dimension = new Vector2(125, 61);
			buy_btn.gameObject.transform.localPosition = new Vector3(-1, -85, 0);
			setup_button(buy_money_btn, "on_buy_money", LanguageManager.get_key("buy_more_money_label"), "text");
		}

		// The caption is the gold price of the missing money. on_buy checks the same conversion
		// against the player's gold.
		setup_button(buy_btn, "on_buy", CostsManager.get_gold_for_money(req_money).ToString(), "text");
		
		title.text = LanguageManager.get_key ("no_money_dialog_title");

		// Buying would push the balance over max_money, so the purchase is hidden and an error
		// text is shown, unless a request is pending. For example, money 900 plus req 200 is 1100,
		// which is over a max of 1000, so without a request the buy button disappears.
		if ((req_money + Config.app_user.money) > Config.app_user.max_money 
		    && _request == null) {
			buy_btn.gameObject.SetActive(false);
			text.text = LanguageManager.get_key ("no_money_dialog_error_text");
			text.cachedTransform.localPosition = new Vector3(-52, -25, 0);
		} else {
			text.text = LanguageManager.get_key ("no_money_dialog_text", StringHelper.format_cost(req_money, " "));
		}
	}

	private void on_buy ()
	{
		if(CostsManager.get_gold_for_money(req_money) > Config.app_user.gold) {
			GenericBaseDialog<NoGoldDialog>.show_dialog(null);
			close();
			return;
		}

		if (_request != null) {
			// The pending request is queued again carrying the amount to buy. _buy_callback is not
			// invoked on this path.
			_request.data ["force_buy_money"] = req_money;
			Config.request_queue.add_queued_command(_request);
		} else {
			Config.request_queue.add_queued_command("buy_money", new System.Collections.Hashtable{{"money", req_money}}, _buy_callback);
		}
		
		close ();
	}

	private void on_buy_money()
	{
		GenericBaseDialog<GoldsShopDialog>.show_dialog (new System.Collections.Hashtable {{"resource_only", true}});
		close ();
	}
	
	public override void play_open_sound ()
	{
		MonoSingleton<SoundManager>.Instance.play ("gui/warning");
	}

	protected void on_close_money ()
	{
		close ();
	}
}
