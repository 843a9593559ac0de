/*
 * Gives the clan hall build site a full-footprint shadow with a fixed margin. After the prefab
 * loads, it hides the ClanIcon found under the prefab, if there is one.
 */
using UnityEngine;

public class HumanClanHallBuildsite : BuildingBase
{
    private ClanIcon _icon;

    public override Vector3 shadow_size
    {
        get
        {
            return new Vector3((float) this.width * (float) Config.CELL_SIZE * 1f, 0.0f, (float) this.height * (float) Config.CELL_SIZE * 1f);
        }
    }

    public override Vector2 shadow_margin
    {
        get
        {
            return new Vector2(0.4f, -1.8f);
        }
    }

    public override void on_prefab_loaded()
    {
        base.on_prefab_loaded();
        this._icon = this.prefab.GetComponentInChildren<ClanIcon>();
        if (!(bool) this._icon)
            return;
        this._icon.gameObject.SetActive(false);
    }
}
