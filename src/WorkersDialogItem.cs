/*
 * Shop entry for hiring a worker. refresh reads a key and settings pair and shows the localized
 * name and the gold cost from the create reward. buy opens a confirmation dialog whose callback
 * sends an urgent add_workers request, then fires on_buy_worker when that request calls back.
 */
using UnityEngine;
using System.Collections;

public class WorkersDialogItem : ShopDialogItem {
    private string _key;
	private int _cost;
    private string _name;
    private string _description;
    private string _icon;
	public SimpleDelegate on_buy_worker;
	private DictionaryEntry _data;

	public override void init (object data)
	{
        icon_gold.gameObject.SetActive(true);
		_data = (DictionaryEntry)data;
		refresh (_data);
		gameObject.name = _key;
	}

	public void refresh (object data)
	{
		_data = (DictionaryEntry)data;
		_key = _data.Key.ToString ();
        var standart = _data.Value as Hashtable;
        // A value that is not a table leaves the item with only its key set.
        if (standart == null) return;
        title.text = LanguageManager.get_key(standart["name"].ToString());
		Hashtable h = Config.reward_manager.get_drop ("create", standart["reward"] as RewardData);
		// The drop's gold is negated for display; a drop value of -500 gives a cost of 500.
		_cost = -(int)h ["gold"];
		lock_text.text = string.Empty;
		set_lock (false);
		_description = LanguageManager.get_key(standart["description"].ToString());
		_name = LanguageManager.get_key(standart["name"].ToString());
		_icon = "HumanWorker";
		cost.text = _cost.ToString ();
		setup_button (info, "on_info");
	}

	protected override void on_info ()
	{
		base.on_info ();
		lock_text.text = _description;
	}
	
	protected override void hide_info ()
	{
		base.hide_info ();
		lock_text.text = string.Empty;
		refresh ();
	}

	protected override void buy ()
	{
		// During the tutorial the pointer arrow is hidden and the dialog is shown without its
		// close button.
		if(TutorialManager.tutorial_active)
        {
            TutorialArraowManager.hide_arrow();
            Hashtable d = new Hashtable ();
			d.Add ("description", _description);
			d.Add ("title", _name);
			d.Add ("callback", new SimpleDelegate (on_buy_callback));
			d.Add ("cost", _cost);
			d.Add ("icon", _icon);
            d.Add("hide_close", true);
			GenericBaseDialog<BuyDialog>.show_dialog (d);
        }
        else
        {
            Hashtable d = new Hashtable ();
			d.Add ("description", _description);
			d.Add ("title", _name);
			d.Add ("callback", new SimpleDelegate (on_buy_callback));
			d.Add ("cost", _cost);
			d.Add ("icon", _icon);
			GenericBaseDialog<BuyDialog>.show_dialog (d);
        }
	}

	private void on_buy_callback ()
    {
		Config.request_queue.add_urgent_command ("add_workers", new Hashtable () {
			{ "key", _key }
		},
            new SimpleDelegate(on_worker_bought));
        // During the tutorial every window closes right away, without waiting for the reply.
        if(TutorialManager.tutorial_active)
        {
            wnd.close_all();
        }
	}

	private void on_worker_bought ()
    {
		if (on_buy_worker != null) {
			on_buy_worker.Invoke ();
		}
	}

}
