/*
 * Builds the premium shop dialog as a single horizontal row of gold packs, resource packs and a
 * next-worker offer, and keeps the worker offer current on refresh. init_dialog reads the optional
 * param table to choose which groups appear and which buttons show, then create_shop_items fills
 * the row through init_items and places each entry with the inherited add_item. The field
 * content_count is shared across the init_* methods: each new entry goes at column content_count,
 * which is then incremented. Start and create_shop_items schedule setupCentered and init_complete
 * with Invoke, so they run after the calls that scheduled them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GoldsShopDialog : GridShopDialog<GoldsShopDialog> {

	public static string get_prefab_path() {
		return "Dialogs/GoldsShopDialog";
	}

	public UISprite gold_icon;
	private Hashtable param;
    private WorkersDialogItem worker_dialog_item;
    private string next_worker;
    private bool gold_only = false;
    private bool resource_only = false;
    public GameObject bt_back_container;

    public Transform scale_container;

    /// <summary>
    /// Returns the item prefab declared for the dialog's base type; the rows here are built from
    /// the prefabs named in init_items and its helpers.
    /// </summary>
    protected override GameObject get_item_prefab() {
		return ResourcesManager.GetPrefab ("UIItems/GoldsDialogItem") as GameObject;
	}

    /// <summary>
    /// Does not call the base init_dialog, so the param table needs no "content" entry here. The
    /// title is first set to the default key and then replaced if "title" is given; here "title" is
    /// read as a language key, not shown as literal text. "hide_back" and "hide_close" are only
    /// checked for presence, so any value hides the button.
    /// </summary>
    public override void init_dialog(Hashtable param) {

        StatisticsManager.on_open_payment_window();
		this.param = param;
		this.title.text = LanguageManager.get_key("shop_dialog_premium");
		this._items = new List<ShopDialogItem>();
        this.on_resolution_changed();
        
        if (param != null) {
            if (param.ContainsKey("title")) {
                this.title.text = LanguageManager.get_key(param["title"].ToString());
            }
            if(param.ContainsKey("gold_only")) {
                // Boolean.Parse on ToString accepts a stored bool or a "true"/"false" string in
                // any case, and throws on anything else.
                this.gold_only = Boolean.Parse(param["gold_only"].ToString());
            }
            if (param.ContainsKey("resource_only")) {
                this.resource_only = Boolean.Parse(param["resource_only"].ToString());
            }
            if (param.ContainsKey("hide_back")) {
                this.bt_back_container.gameObject.SetActive(false);
            }
            if (param.ContainsKey("hide_close")) {
                this.close_btn.gameObject.SetActive(false);
            }
        }

		this.create_shop_items ();
	}

    public override void on_resolution_changed() {
        base.on_resolution_changed();
        float shieldOffset = 0;
        // shieldOffset is 0, so this is virtual screen width divided by view width and by
        // dialog_scale; for example 1280 / 1024 / 1 scales the container by 1.25 on every axis.
        float overscaling = Config.gui_manager.screen_virtual_width / (this.view.panel.GetViewSize().x + shieldOffset * 2) / this.dialog_scale;
        this.scale_container.localScale = new UnityEngine.Vector3(overscaling, overscaling, overscaling);
    }

    void create_shop_items() {
		this.init_items(param);
		// The 0.7 gives part of an extra item of slack. With 7 items and 3 visible this is 1 / (7
		// - 3.7) ≈ 0.303; with 3 items the result would be 1 / -0.7, so Max clamps it to 0.
		this.scroll_value = Mathf.Max(0, 1f / ((float)content_count - ((float)ItemsVisible + 0.7f)));
		this.refresh();
		if (param != null && param.ContainsKey ("focus")) {
			// The "focus" value must be a boxed int, and it indexes _items in insertion order.
			int index = (int)param ["focus"];
			TutorialArraowManager.show_arrow_for(_items [index].gameObject, 20f, 90f, -90f, 2f);
		}
        // Integer division: with 7 items 7 / 2 = 3, which is not more than the 3 visible, so the
        // scroll arrow is hidden.
        if((this.content_count / 2) <= this.ItemsVisible) {
            this.hide_arrow();
        }

        Invoke("init_complete", 0.1f);
    }

    public override void Start() {
        base.Start();
        if(this.param != null && param.ContainsKey("offset")) {
            // A zero-delay Invoke runs setupCentered after Start returns, once the base setup has
            // finished; "offset" must be a boxed float.
            Invoke("setupCentered", 0f);
        } else {
            view.ResetPosition(true);
        }
    }

    private void init_complete() {
        Config.scene.global_dispatcher.dispatchEvent(new SimpleEvent("gold_shop_dialog_init_complete"));
    }

    private void init_items(Hashtable param) {
        // "custom_items" takes priority over gold_only and resource_only. Each sub-table adds its
        // own group, and the groups are placed in the order gold, resource, worker, tutorial gold.
        if (param != null && param.ContainsKey("custom_items")) {
            Hashtable args = param["custom_items"] as Hashtable;
            if (args.ContainsKey("gold")) {
                this.init_gold_items(args["gold"] as Hashtable, gold_item_prefab_name, "price");
            }
            if (args.ContainsKey("resource")) {
                this.init_resource_items(args["resource"] as Hashtable);
            }
            if (args.ContainsKey("worker")) {
                this.init_worker_item();
            }
            if (args.ContainsKey("tutorial_gold")) {
                // force = true keeps hidden tutorial packs as well, and they use their own prefab.
                this.init_gold_items(args["tutorial_gold"] as Hashtable, "UIItems/TutorialGoldsShopItem", "price", true);
            }
        }
        else if (gold_only) {
            this.init_gold_items();
        }
        else if (resource_only) {
            this.init_resources_items();
        }
        else {
            this.init_all_items();
        }

		this.view.ResetPosition (true);
    }

    private string gold_item_prefab_name {
        get {
            return "UIItems/MobileGoldsBonusDialogItem";
        }
    }

    private void init_gold_items() {
        init_gold_items(SharedConfig.goods, gold_item_prefab_name, "price");
    }

    private void init_resources_items() {
        init_resource_items(SharedConfig.resource);
    }

    private void init_all_items () {
        init_gold_items (SharedConfig.goods, gold_item_prefab_name, "price");
        init_resource_items (SharedConfig.resource);
        init_worker_item ();
    }

    /// <summary>
    /// Collects the visible entries and sorts them ascending by the numeric field value_name. An
    /// entry is kept if it is not hidden, if force is set, or if it is a tutorial entry while the
    /// PvpBranchBuyGold1Quest quest is started and not complete. An entry with "replace" removes
    /// the named key if it was already added and skips it if it comes later, so the replacing entry
    /// wins in either order. Every kept entry must carry value_name, because the sort parses it as
    /// a float.
    /// </summary>
    List<DictionaryEntry> get_sorted_items_by_value(Hashtable data, string value_name, bool force = false) {
        List<DictionaryEntry> content = new List<DictionaryEntry> ();
		List<string> to_remove = new List<string>();
        QuestBase q1 = QuestManager.get_quest_by_id(QuestsList.get_by_name("PvpBranchBuyGold1Quest").class_id);
		foreach(DictionaryEntry pair in data) {
			if(to_remove.IndexOf(pair.Key.ToString()) != -1) {
				continue;
			}
			
			Hashtable data_item = pair.Value as Hashtable;
			bool is_hidden = data_item.ContainsKey("hidden") && (bool)data_item["hidden"];
            bool is_tutorial_item = data_item.ContainsKey("tutorial") && (bool)data_item["tutorial"];

            if ((is_tutorial_item && q1.started && !q1.complited) || (force || !is_hidden)) {
				content.Add(pair);
                if (data_item.ContainsKey("replace")) {
                    to_remove.Add(data_item["replace"].ToString());
                    for (int i = 0; i < content.Count; i++) {
                        if (content[i].Key.Equals(data_item["replace"])) {
                            content.Remove(content[i]);
                            i--;
                        }
                    }
                }
            }
        }

		content.Sort (delegate(DictionaryEntry u1, DictionaryEntry u2) {
		
			float val1 = float.Parse((u1.Value as Hashtable)[value_name].ToString());
			float val2 = float.Parse((u2.Value as Hashtable)[value_name].ToString());
			
			return val1.CompareTo(val2);
		});

        return content;
    }

    private void init_gold_items(Hashtable goods, string prefab_name, string sort_field, bool force = false) {
        List<DictionaryEntry> content = get_sorted_items_by_value(goods, sort_field, force);

        // If every pack is hidden, all of them are loaded with force and shown disabled, so the
        // gold group is never empty.
        if (content.Count > 0) {
            load_gold_items(content, prefab_name);
        } else {
            List<DictionaryEntry> lockedContent = get_sorted_items_by_value(goods, sort_field, true);
            load_gold_items(lockedContent, prefab_name, true);
        }
    }
    
    private void load_gold_items(List<DictionaryEntry> content, string prefab_name, bool is_locked = false) {
        GameObject go = null;
		ShopDialogItem item = null;
		GameObject prefab = ResourcesManager.GetPrefab(prefab_name) as GameObject;
		foreach(DictionaryEntry pair in content) {
			go = NGUITools.AddChild(this.grid_items_container, prefab);
			item = go.GetComponent<ShopDialogItem>();
			item.wnd = this;
			item.init(pair);
			// Row 0 and column content_count; the count goes up only after placement, so columns
			// run 0, 1, 2 across every group.
			add_item(item, this.content_count, 0);
			this.content_count += 1;
            if(is_locked) {
                item.disable();
            }
        }
    }

	
	private void init_resource_items(Hashtable resources) {
        
        GameObject resource_prefab = ResourcesManager.GetPrefab ("UIItems/ResourceDialogItem") as GameObject;

        // Resource packs are ordered by their "percent" field, lowest first.
        List<DictionaryEntry> content = get_sorted_items_by_value(resources, "percent");

        foreach(DictionaryEntry pair in content) {
			GameObject go = NGUITools.AddChild(this.grid_items_container, resource_prefab);
			ResourceDialogItem item = go.GetComponent<ResourceDialogItem>();
			item.wnd = this;
			item.init(pair);
			add_item(item, this.content_count, 0);

            // When the user's money is at or above max_money, each resource pack is added but
            // disabled.
            if(Config.app_user.money >= Config.app_user.max_money)
            {
                item.disable();
            }

            this.content_count += 1;
		}
	}

	private void init_worker_item() {
		next_worker = WorkerManager.next_worker_reward_name();
        
        // The worker offer appears only when the next reward name has a SharedConfig.workers
        // entry. The created item is kept in worker_dialog_item so refresh can update or hide it
        // later.
        if (SharedConfig.workers.ContainsKey(next_worker)) {
            DictionaryEntry pair = new DictionaryEntry(WorkerManager.next_worker_reward_name(), SharedConfig.workers[WorkerManager.next_worker_reward_name()]);
            
            GameObject worker_prefab = ResourcesManager.GetPrefab ("UIItems/WorkersDialogItem") as GameObject;
            GameObject go = NGUITools.AddChild (this.grid_items_container, worker_prefab);
            worker_dialog_item = go.GetComponent<WorkersDialogItem> ();
            worker_dialog_item.wnd = this;
            worker_dialog_item.init (pair);
            add_item (worker_dialog_item, this.content_count, 0);
            this.content_count += 1;
        }
	}

	void setupCentered() {
        this.view.SetDragAmount ((float)this.param["offset"], 0, false);
    }

	public override void refresh () {
		base.refresh ();
        // Gold-only and resource-only dialogs never create a worker item, so the worker check is
        // skipped while loading and in those modes.
        if(this.is_loading || this.gold_only || this.resource_only) { return; }

		// If the next worker reward changed, the item is refreshed with the new config entry, or
		// deactivated when that name has no config. If the reward did not change, the item is
		// refreshed with the same entry.
		if (this.next_worker != WorkerManager.next_worker_reward_name()) {
			object temp = new object ();
			next_worker = WorkerManager.next_worker_reward_name();
            if (SharedConfig.workers.ContainsKey(next_worker)) {
                temp = new DictionaryEntry(WorkerManager.next_worker_reward_name(), SharedConfig.workers[WorkerManager.next_worker_reward_name()]);
                if (this.worker_dialog_item != null) {
                    this.worker_dialog_item.refresh(temp);
                }
            } else if (this.worker_dialog_item != null) {
                this.worker_dialog_item.gameObject.SetActive(false);
            }
        } else if (this.worker_dialog_item != null) {
            this.worker_dialog_item.refresh(new DictionaryEntry(WorkerManager.next_worker_reward_name(), SharedConfig.workers[WorkerManager.next_worker_reward_name()]));
        }
        base.refresh();
    }


    public override int item_width {
        get {
            return 246;
        }
    }

    public override int item_height {
        get {
            return 305;
        }
    }

    /// <summary>
    /// With a negative margin_height, add_item places the single row at y = 148; the columns sit
    /// 246 units apart.
    /// </summary>
    public override int margin_height {
        get {
            return -148;
        }
    }
	
	public ShopDialogItem get_shop_item(int index) {
		return _items[index];
	}

	public override void on_back() {
		base.on_back ();
	}

	public override int ItemsVisible {
		get {
			return 3;
		}
	}
}
