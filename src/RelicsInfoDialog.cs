/*
 * Shows an info grid of relics. init_dialog sorts the "content" array by rarity and spawns one
 * InfoRelicDialogItem per entry under items_anhor. It then places the items row by row:
 * m_collumnCount per row, for up to m_tabCount rows. close also reactivates the shop panel's
 * inventory button before the base close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RelicsInfoDialog : GenericBaseDialog<RelicsInfoDialog>{
    public UILabel title;
    public UIButtonMessage m_close;

    public static string get_prefab_path() {
        return "Dialogs/RelicsInfoDialog";
    }

    public override void Start() {
        title.text = LanguageManager.get_key("shop_info_relics");
        setup_button(m_close, "close");
    }
    
    public override void close() {
        Config.gui_manager.shop_panel.btn_inventory.gameObject.SetActive(true);
        base.close();
    }
    
    public override void init_dialog(Hashtable param) {
        object[] content = param["content"] as object[];
        if (content != null) {
            Array.Sort(content as Baseclass[], sort_f);
        }

        base.init_dialog(param);
        
        List<GameObject> lst = new List<GameObject>();
        GameObject item_prefab = ResourcesManager.GetPrefab("UIItems/InfoRelicDialogItem") as GameObject;
        Vector3 origin_pos = Vector3.zero + m_gridOriginPos;
        // Every entry gets an item, but only the first m_tabCount * m_collumnCount (15 with the
        // defaults) are positioned and added to m_items.
        for (int i = 0; i < content.Length; ++i) {
            lst.Add(NGUITools.AddChild(items_anhor.gameObject, item_prefab));
            InfoRelicDialogItem item = lst[i].GetComponent<InfoRelicDialogItem>();
            item.wnd = this;
            item.init(content[i]);
        }
        var lst_iter = lst.GetEnumerator();
        for (int tab = 0; tab < m_tabCount; ++tab)
        {
            for (int i = 0; i < m_collumnCount && lst_iter.MoveNext(); ++i) 
            {
                GameObject item = lst_iter.Current;
                item.transform.localPosition = origin_pos;
                // Each column steps right by the boundary's x. With x = 100 and 5 columns, the
                // items sit at origin x, +100, +200, +300 and +400.
                origin_pos.x += m_collumnItemBoundaries.x ;
                m_items.Add(item.GetComponent<InventoryWndCell>());
            }
            // Each row resets x from the transform's world position plus the grid origin, and
            // moves y down by the boundary's y.
            origin_pos.x = (base.transform.position + m_gridOriginPos).x;
            origin_pos.y -= m_collumnItemBoundaries.y;
        }
    }
    
    /// <summary>
    /// Sorts descending by "_rarity_level", so higher rarity comes first. Ties return 0, and
    /// Array.Sort is not stable, so tied items can come out in any order.
    /// </summary>
    int sort_f(Baseclass a, Baseclass b) {
        int spiceA = a.get_param<int>("_rarity_level");
        int spiceB = b.get_param<int>("_rarity_level");
        
        if (spiceA < spiceB) {
            return 1;
        }
        
        if (spiceA > spiceB) {
            return -1;
        }

        return 0;
    }
    
    public Vector3 m_gridOriginPos;
    public Transform items_anhor;
    public Vector2 m_collumnItemBoundaries;
    public int m_tabCount = 3;
    public int m_collumnCount = 5;
    List<InventoryWndCell> m_items = new List<InventoryWndCell>();
}
