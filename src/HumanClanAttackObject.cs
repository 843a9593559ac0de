/*
 * Deploys the clan's donated units one at a time at its own cell, then removes itself. on_init
 * copies the donate list when not in replay mode. Each process_move past the timer deploys the
 * first entry and waits 0.125 s, and destroys the object once the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class HumanClanAttackObject : UnitBase
{
    private List<DonateData> _deploy_data;
    private float _deploy_timer;

    public override void on_init()
    {
        if (!this._replay_mode)
            this._deploy_data = new List<DonateData>((IEnumerable<DonateData>) Config.app_user.ClanUser.donate_data);
        this._deploy_timer = 0.0f;
    }

    protected override void process_move()
    {
        if ((double) this._deploy_timer >= (double) Time.time)
            return;
        if (this._deploy_data.Count > 0)
        {
            DonateData donateData = this._deploy_data[0];
            UnitBase class_instance = DataListBase<ObjectsList, Baseclass>.get_by_id(donateData.item_id).get_new_instance() as UnitBase;
            class_instance.player = 0;
            class_instance.set_position((float) this._x, (float) this._y);
            Config.field.deploy_unit(class_instance, donateData.level);
            this._deploy_data.RemoveAt(0);
        }
        else
            this.destroy();
        this._deploy_timer = Time.time + 0.125f;
    }

    public override bool is_temp_object
    {
        get
        {
            return true;
        }
    }
}
