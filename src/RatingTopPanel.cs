/*
 * Global top rating tab. Start calls init once, which marks the dialog as loading, hides the
 * pinned player row and asks TopsManager for data. The loaded Hashtable is turned into rows by a
 * coroutine. When a row belongs to the viewer, the pinned row is filled as well. Afterwards the
 * grid is shown, repositioned and scrolled to its start.
 */
using UnityEngine;
using System.Collections;

public partial class RatingTopPanel : BaseGuiElement
{
    public UIGrid grid;
    public UIScrollView view;
    
    public RatingItem player_item;
    
    public BaseDialog parent_dialog;

    bool _inited = false;
    
    void init()
    {
        if(!_inited) {
            _inited = true;
            
            parent_dialog.is_loading = true;
            player_item.gameObject.SetActive(false);
            
            // The static callback is assigned, not added to, so it replaces any earlier one.
            TopsManager.on_load_users_callback = load_players;
            TopsManager.load_tops_data();
        }
    }
    
    override public void Start()
    {
        base.Start();
        init();
    }
    
    private void load_players(Hashtable json)
    {
        // 1. Prepear
        grid.gameObject.SetActive(false);
        // The grid stays hidden until every row has been added and the grid has been repositioned.
        StartCoroutine(start_load_players(json));
    }

    IEnumerator start_load_players(Hashtable json)
    {
        // A null json skips the loop, and the grid is then shown empty.
        parent_dialog.is_loading = false;
        GameObject prefab = ResourcesManager.GetPrefab("UIItems/RatingItem") as GameObject;
        // Rows are keyed by position; one row is added a frame.
        for (int position = 1; json != null && json.ContainsKey(position.ToString()); position++)
        {
            Hashtable user = json[position.ToString()] as Hashtable;
            NGUITools.AddChild(grid.gameObject, prefab).GetComponent<RatingItem>().init(user, position);
            // A row whose user_id matches the viewer also fills the pinned player_item with the
            // same data and position.
            if (user.get_string("user_id", "") == Config.viewer_id)
            {
                player_item.gameObject.SetActive(true);
                player_item.init(user, position);
            }
            yield return null;
        }
        grid.gameObject.SetActive(true);
        reset_position();
    }

    void reset_position()
    {
        grid.Reposition();
        view.ResetPosition(true);
    }
}
