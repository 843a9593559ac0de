/*
 * Lays out shop items on a grid of item_width by item_height cells, offset by the margins, and
 * creates the items from the keys in a param "content" collection. Subclasses change the cell
 * size, how many items fit in a row (get_per_line) and the key order (sort).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GridShopDialog<T> : ShopDialogBase<T> where T : BaseDialog {

    public GameObject grid_items_container;
    

    public virtual int item_width {
        get { return 170; }
    }

    public virtual int item_height {
        get { return 213; }
    }
    
    public virtual int margin_width {
        get { return 0; }
    }

    public virtual int margin_height {
        get { return 0; }
    }

    public virtual void add_item(ShopDialogItem item, int x, int y) {
		// Columns run right and rows run down: y is negated, so each higher row index lies
		// item_height lower.
		item.transform.localPosition = new Vector3(margin_width + item_width * x, -margin_height - item_height * y, 0);
		_items.Add(item);
    }

    /// <summary>
    /// param must not be null and must hold a "content" collection, because its keys are copied
    /// before any checks. "custom_item" replaces the default prefab, and "title" is shown as
    /// literal text.
    /// </summary>
    public override void init_dialog(Hashtable param) {
		this._items = new List<ShopDialogItem>();
		GameObject go = null;
        if (param.ContainsKey("custom_item")) {
            go = param["custom_item"] as GameObject;
        } else {
            go = get_item_prefab();
        }
        if (param.ContainsKey("title")) {
            this.title.text = param["title"].ToString();
        }
		
		ICollection key_set = param["content"] as ICollection;
		object[] keys = new object[key_set.Count];
		key_set.CopyTo(keys, 0);
		if (keys != null) {
			content_count = keys.Length;
			// The scroll step is based on two rows, so with 10 items and 3 visible it is 1 / (5 -
			// 3) = 0.5.
			scroll_value = 1f / (Mathf.Ceil(content_count * 0.5f) - this.ItemsVisible);
			
			keys = sort(keys);
		}

		int per_line = get_per_line(keys.Length);
		int counter = 0;
		for(int i = 0; i < keys.Length; i++) {
			object pair = keys[i];
			GameObject item_go = NGUITools.AddChild(this.grid_items_container, go);
			ShopDialogItem item = item_go.GetComponent<ShopDialogItem>();
			item.wnd = this;
			item.init(pair);
			// Items fill each row from left to right: with per_line 5, item 7 goes to column 2 of
			// row 1.
			add_item(item, counter % per_line, counter / per_line);
			counter++;
		}

		Baseclass focus = null;
		if(param.ContainsKey("focus")) {
			focus = param["focus"] as Baseclass;
		}

		if(focus != null) {
			int focus_index = 0;
			foreach(ShopDialogItem item in _items) {
				focus_index++;
				if(item.isFocused(focus)) {
					TutorialArraowManager.show_arrow_for(item.gameObject, 0f, 70f, -90f, 2f, true);
					break;
				}
			}

			// focus_index is the 1-based position of the matched item, or the item count if none
			// matched, and is reduced here to a 1-based column. For example, the 5th of 9 items
			// with per_line 5 is column 5, which exceeds 3 visible by 2, so scroll_amount becomes
			// 5 / 3 ≈ 1.67.
			focus_index = (focus_index - 1) % per_line + 1;
			float overlap = focus_index - ItemsVisible;
			if(overlap > 0) {
                this.scroll_amount = Mathf.Max(0, focus_index) / ((float)ItemsVisible);
			}
        }

        if(this.content_count * 0.5f <= ItemsVisible) {
            hide_arrow();
        }

        this.refresh();
        if(this.view) { view.ResetPosition(true); }

    }

	/// <summary>
	/// Fewer than twice ItemsVisible items fit in one row ItemsVisible wide; otherwise the items
	/// are split into two rows, for example 9 items give (9 + 1) / 2 = 5 per row.
	/// </summary>
	protected virtual int get_per_line(int content_length) {
		if (content_length < ItemsVisible * 2) {
            return ItemsVisible;
        }
		return (content_length + 1) / 2;
	}

	protected virtual object[] sort(object[] content) {
		return content;
	}
}
