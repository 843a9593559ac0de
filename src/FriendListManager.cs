/*
 * Loads the friend list on demand and calls back everyone who asked while the load was pending.
 * Callbacks are chained into one delegate and a single load_friends command is queued. The dialog
 * open at that moment shows a loading state until load_friends_finised clears it and fires the
 * chain.
 */
using System.Collections;
using UnityEngine;

public class FriendListManager : Singleton<FriendListManager>
{
    public void load_friends(SimpleDelegate friends_loaded)
    {
        if (socialapi.FriendsAppList.loaded)
            friends_loaded();
        else
        {
            // The callback is chained before the loading check, so a caller arriving while a
            // request is pending is still called back.
            _friend_list_loaded += friends_loaded;
            if (!_is_loading)
            {
                if (socialapi.FriendsAppList.appFriends.Count > 0)
                {
                    Config.request_queue.add_queued_command("load_friends", new Hashtable { {
                                "friends",
                                socialapi.FriendsAppList.toStr()
                            } }, new SimpleDelegate(this.load_friends_finised), (CommandDelegate)null);
                    _caller_dialog = Config.gui_manager.get_current_dialog();
                    if (_caller_dialog != null)
                        _caller_dialog.is_loading = true;
                    _is_loading = true;
                }
                else
                    load_friends_finised();
            }
        }
    }

    /// <summary>
    /// Drops pending callbacks and the loading flag. A request already queued still reaches
    /// load_finished and then finds no callbacks.
    /// </summary>
    public void reset()
    {
        _is_loading = false;
        _friend_list_loaded = null;
    }

    private void load_friends_finised()
    {
        _is_loading = false;
        if (_caller_dialog != null)
        {
            _caller_dialog.is_loading = false;
            _caller_dialog = null;
        }
        if (_friend_list_loaded != null)
        {
            _friend_list_loaded();
            _friend_list_loaded = null;
        }
    }

    // Fields
    private SimpleDelegate _friend_list_loaded;

    private bool _is_loading;

    private BaseDialog _caller_dialog;
}
