/*
 * Friends rating tab. init sets the label and the settings button. If the player has no app
 * friends, it returns with _inited still false, so the "no friends" block stays visible and a
 * later call tries again. Otherwise it hides that block and loads friends, and create_items builds
 * the sorted rows.
 */
using UnityEngine;

public class RatingFriendsPanel : BaseGuiElement {

    public UIGrid grid;
    public UIScrollView view;

    public UIButtonMessage settings_btn;
    
    public GameObject no_fb_container;
    public UILabel no_fb_label;

    BaseDialog _dlg;

    bool _inited = false;

    public void init(BaseDialog parent_dialog)
    {
        // Once friends have been loaded, every later call returns here without rebuilding.
        if (_inited)
            return;

        _dlg = parent_dialog;

        no_fb_label.text = LanguageManager.get_key("rating_dialog_no_fb_friend_text");

        setup_button(settings_btn, "on_settings", LanguageManager.get_key("tooltip_settings"), "text");

        if(socialapi.FriendsAppList.appFriends.Count == 0)
            return;

        _inited = true;

        no_fb_container.SetActive(false);
        FriendListManager.Instance.load_friends(create_items);
    }

    void on_settings()
    {
        // The rating dialog closes before the settings dialog opens.
        _dlg.close();
        SettingsDialog.show_dialog();
    }

    void create_items()
    {
        _dlg.is_loading = false;

        System.Collections.Generic.List<socialapi.SocApiUser> friends = socialapi.FriendsAppList.getFullFriendsInfo();
        
        if(friends != null)
        {
            GameObject prefab = ResourcesManager.GetPrefab("UIItems/RatingItem") as GameObject;
            
            // Sorted by rating, highest first.
            friends.Sort(delegate(socialapi.SocApiUser l, socialapi.SocApiUser r) {
                if(l.rating > r.rating)
                    return -1;
                return l.rating < r.rating ? 1 : 0;
            });
            
            int position = 0;
            foreach(socialapi.SocApiUser user in friends)
            {   
                // Friends with level 0 are skipped. Positions count only the rows added, so
                // skipping one leaves no gap: the next friend still gets the next number.
                if(user.level > 0) {
                    GameObject gui_item = NGUITools.AddChild(grid.gameObject, prefab);
                    RatingItem item = gui_item.GetComponent<RatingItem>();
                    
                    item.init(user, ++position);
                }
            }
            
            grid.Reposition();
        }
        // A zero-delay Invoke defers the scroll reset to a later Update, after this method has
        // returned, instead of resetting it here.
        Invoke("reset_position", 0f);
    }

    void reset_position()
    {
        view.ResetPosition(true);
    }
}
