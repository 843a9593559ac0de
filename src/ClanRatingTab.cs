/*
 * Fills a grid with one rating row per clan once clan top data arrives, then tells the opener the
 * tab is ready. init registers a handler with TopsManager and requests the data. The handler
 * builds the rows, orders them by position and hides the scroll bar when the list fits.
 */
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

public class ClanRatingTab : DialogTab
{
    public UIScrollBar scroll;
    public UIGrid grid;

    int max_elements = 7;

    SimpleDelegate on_init_finished;

    protected string ItemPrefabPath
    {
        get { return "UIItems/RatingClanItem"; }
    }

    public override void init(Hashtable data, SimpleDelegate on_finished = null)
    {
        base.init(data);

        // The finish callback is stored only when one is given, so a null argument keeps a
        // callback set by an earlier init.
        if (on_finished != null)
            on_init_finished = on_finished;

        TopsManager.on_load_clans_callback += on_clans_loaded;
        TopsManager.load_tops_data();
    }

    void on_clans_loaded(Hashtable json)
    {
        if (json != null)
        {
            GameObject item_prefab = ResourcesManager.GetPrefab(this.ItemPrefabPath) as GameObject;
            
            // Items are named by their position and sorted by its numeric value.
            grid.sorting = UIGrid.Sorting.Numeric;

            foreach (System.Collections.DictionaryEntry entry in json)
            {

                GameObject item_go = NGUITools.AddChild(grid.gameObject, item_prefab);
                var th = entry.Value as Hashtable;
                item_go.name = th["position"].ToString();

                RatingClanItem item = item_go.GetComponent<RatingClanItem>();
                item.init(entry.Value as Hashtable);
            }

            grid.Reposition();

            // With seven or fewer clans every row fits, so the scroll bar is hidden. With eight or
            // more it stays visible.
            if (json.Count <= max_elements)
                scroll.gameObject.SetActive(false);

            scroll.value = 0;
        }

        // This runs even when json is null, so the opener is told the tab finished in either case.
        if (on_init_finished != null)
            on_init_finished();
    }
}
