/*
 * Once the build-site prefab has loaded, disables the first UILabel found under it.
 */
using UnityEngine;

public class HumanCampBuildsite : BuildingBase
{
    private UILabel _label;

    public override void on_prefab_loaded()
    {
        base.on_prefab_loaded();
        this._label = this._prefab.GetComponentInChildren<UILabel>();
        this._label.enabled = false;
    }
}
