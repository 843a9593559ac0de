/*
 * One donated troop entry: unit class id, level, count and optional sender name. At construction
 * the level is capped to the upgrade's max_level when the unit class has an upgrade id above 0;
 * e.g. level 7 with max_level 5 is stored as 5.
 */
using UnityEngine;

public class DonateData
{
    private int _level;
    public string sender;
    public int count;
    public int item_id;

    public DonateData(int item_id, int level, int count = 1, string _sender = null)
    {
        this.item_id = item_id;
        this._level = level;
        this.count = count;
        sender = _sender;
        fix_level();
    }

    void fix_level()
    {
        Baseclass uclass = DataListBase<ObjectsList, Baseclass>.get_by_id(item_id);
        if (uclass.upgrade_id > 0)
        {
            UpgradeBaseclass upgradeclass = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(uclass.upgrade_id);
            _level = Mathf.Min(_level, upgradeclass.max_level);
        }
    }

    public int level
    {
        get { return _level; }
    }
}
