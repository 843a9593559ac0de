/*
 * Offers two ways forward while a building upgrades: pay gold to finish it now, or buy another
 * worker through the embedded WorkersDialogItem. The caller passes the building, description,
 * title, an optional icon, and one callback for each choice. Each choice runs its callback, if
 * set, and then closes every dialog. Update keeps the gold price current as progress changes, and
 * it closes the dialogs when the upgrade ends or the worker count changes.
 */
using UnityEngine;
using System.Collections;

public class SpeedAndBuyWorkerDialog : GenericBaseDialog< SpeedAndBuyWorkerDialog >  
{
	// -------------------------------------------------------------------------
	#region Static
	
	public static string get_prefab_path ()
	{
		return "Dialogs/SpeedAndBuyWorkerDialog";
	}
	
	#endregion
	
	// -------------------------------------------------------------------------
	#region Fields
	
	public UIButtonMessage close_btn;
	public UIButtonMessage buy_btn;
	public UILabel		   text;
	public UILabel		   title;
	public UILabel speed_up_label;
    public UILabel buy_more_workers_label;
	public IconInstaller   icon;
	
	private SimpleDelegate on_speed_callback;
	private SimpleDelegate on_worker_bought;    
	private BuildingBase _blb_to_finish;
	public UILabel button_text;
	private float _progress;
    /// <summary>
    /// Worker count taken when the dialog opens; if it changes, a worker was added, and Update
    /// closes the dialogs.
    /// </summary>
    private int _curr_workers_count;
    public WorkersDialogItem worker_dialog_item;
	#endregion
	
	// -------------------------------------------------------------------------
	#region Methods
	
	#region Events
	
	public override void Start ()
	{
		base.setup_button (close_btn, "close");
	}
	
	#endregion
	// -------------------------------------------------------------------------
	
	public override void init_dialog (Hashtable param)
	{
		_blb_to_finish = param["building"] as BuildingBase;        
		on_speed_callback = param["on_speed_callback"] as SimpleDelegate;
		on_worker_bought = param["on_worker_bought"] as SimpleDelegate;
		
		// The price is read once here; after that, Update refreshes it through button_text as the
		// building progresses.
		base.setup_button(buy_btn, "on_speed_up", _blb_to_finish.get_finish_gold_cost().ToString(), "text");
		text.text = param["description"].ToString();
		title.text = param["title"].ToString();
		if (param["icon"] != null) 
		{
			icon.PixelPrefect();
			icon.depth = 3;
			icon.SetupIcon(param["icon"].ToString(), Config.gui_manager.icons_atlas);
		}

        speed_up_label.text = LanguageManager.get_key("speed_building_production");
        buy_more_workers_label.text = LanguageManager.get_key("buy_more_workers");

	    // Only the presence of the "hide_close" key matters, not its value.
	    if (param.ContainsKey("hide_close"))
	        close_btn.gameObject.SetActive(false);

        _curr_workers_count = (int)Config.app_user.max_workers;

        init_worker_item();
	}

    private void init_worker_item()
    {
        // When no worker can be bought, the item is left uninitialized and its buy event is never
        // wired.
        if (WorkerManager.can_buy_worker == false)
        {
            return;
        }

        string worker_to_buy = WorkerManager.next_worker_reward_name();
        // Pairs the next worker's name with its SharedConfig.workers entry, which is the form the
        // item's init takes.
        DictionaryEntry worker_data = new DictionaryEntry(worker_to_buy, SharedConfig.workers[worker_to_buy]);
        worker_dialog_item.init(worker_data);
        worker_dialog_item.on_buy_worker += on_worker;
    }
    
	private void on_speed_up()
	{
		if(on_speed_callback != null)
			on_speed_callback();
        close_all();
	}

	private void on_worker()
	{
        if (on_worker_bought != null)
            on_worker_bought();
        close_all();
	}

	private void on_finish_build()
	{
		close_all();
	}
    
    private void Update()
    {
		// !_blb_to_finish is Unity's object test, so a destroyed or missing building also closes
		// the dialog.
		if(!_blb_to_finish || !_blb_to_finish.is_upgrading || _curr_workers_count != (int)Config.app_user.max_workers)
		{
			on_finish_build();
			return;
		}
		// The price is recalculated only when progress has moved, not on every frame.
		if(this._progress != _blb_to_finish.progress)
		{
			this.button_text.text = this._blb_to_finish.get_finish_gold_cost().ToString();
			this._progress = this._blb_to_finish.progress;
		}
    }
	#endregion
	
	// -------------------------------------------------------------------------
	public override bool animate {
		get{return true;}
	}
}
