/// <summary>
/// Each roll produces part of a reward action's drop. A zero roll grants every item. Otherwise, a
/// draw in [0, roll] from the shared reward manager's seed selects every item whose min to max
/// range contains it, so several items or none can drop. When two matching items share a name, the
/// later one's amount wins.
/// </summary>
public class RewardRoll {
    RewardItem[] _items;
    int _roll;

    public RewardRoll(int roll, RewardItem[] items) {
        _roll = roll;
        _items = items;
    }

    public System.Collections.Hashtable process_drop() {
        System.Collections.Hashtable drop = new System.Collections.Hashtable();

        if (_roll != 0) {
            int index = Config.reward_manager.random_in_interval(0, _roll);

            foreach (RewardItem item in _items) {
                if (index >= item.min && index <= item.max) {
                    drop[item.item_name] = item.q;
                }
            }
        }
        else {
            foreach (RewardItem item in _items) {
                drop[item.item_name] = item.q;
            }
        }

        return drop;
    }

    public bool is_random {
        get {
            return _roll != 0;
        }
    }
}

public class RewardItem {
    public string item_name;
    public int q;
    public int max;
    public int min;

    public RewardItem(string i_item_name, int i_q, int i_min = 0, int i_max = 0) {
        item_name = i_item_name;
        q = i_q;
        max = i_max;
        min = i_min;
    }


}
