/*
 * Turret that fires from a stock of charges kept in output, spending one per bullet and turning
 * its AI off while empty. Buying charges queues "charge" commands, and process_local_charge later
 * applies each one. It rejects a command that would push output past base_class.capacity or that
 * the reward manager cannot pay for. Counts already waiting in the queue are added to output when
 * deciding whether more can be bought, and CanCharge is also false during an upgrade. A recharge
 * icon is created on first need and toggled each tick.
 */
using System.Collections;

using UnityEngine;

public class ChargableTurretBase : GunTurretBase 
{
    private GameObject recharge_icon;

    //-------------------------------
    // Public functions
    //-------------------------------

    public int charge_cost()
    {
        if (CanCharge)
        {
            // The charge drop lists money as a negative amount, so it is negated to give a
            // positive price; -1 means nothing can be charged.
            var loot = Config.reward_manager.get_drop("charge", base_class.costs);
            return -(int)loot["money"];
        }
        return -1;
    }

    public void TryCharge(bool full_charge = false)
    {
        if (CanCharge)
        {
            // full_charge queues every remaining free slot at once; e.g. capacity 5, output 2 and
            // 1 already queued gives a count of 2.
            Config.request_queue.add_queued_command("charge", new Hashtable
                        {
                            {"object_id", id},
                            {"count", full_charge ? AvailableNumberToCharge : 1}
                        });
        }
    }

    public override Hashtable process_local_charge(Hashtable json, RequestData request_data)
    {
        int count = (int)request_data.data["count"];

        // The whole batch is rejected if it would overfill the turret: with capacity 5 and output
        // 4, a count of 2 is skipped.
        if ((int)output + count > base_class.capacity)
        {
            request_data.skip();
            return null;
        }

        Hashtable loot;
        // A null result means the charge could not be paid; errors are reported and the request
        // dropped before output changes.
        if (Config.reward_manager.process_reward("charge", base_class.costs, json, out loot, count) == null)
        {
            Config.reward_manager.process_errors(loot, request_data);
            request_data.skip();
            return null;
        }
        
        // The json is captured before output is raised, then its output entry is overwritten with
        // the new total.
        Hashtable country = to_json_data();

        output = (PInt)((int)output + count);
        country["output"] = (int)output;

        return country;
    }
    
    public override bool execute_tool()
    {
        bool res = base.execute_tool();

        if (res && CanCharge)
        {
            AddChargeButtonToMenu();

            if (base_class.capacity > 1)
            {
                AddChargeFullButtonToMenu();
            }
        }

        return res;
    }


    //-------------------------------
    // Protected functions
    //-------------------------------

    protected override ProjectileBase spawn_bullet(ObjectBase target, Vector3 fake_target, DamageType dt)
    {
        // One charge is spent for each spawned bullet, before the base class creates the
        // projectile.
        use_charge();
        return base.spawn_bullet(target, fake_target, dt);
    }

    protected virtual void use_charge()
    {
        if ((int)output > 0)
        {
            output--;
            update_prefab();
            ChargeManager.update_charge(id, (int)output);
        }
    }

    /// <summary>
    /// Empty hook for subclasses to show the charge level on the model; it runs after each spent
    /// charge and after loading json.
    /// </summary>
    protected virtual void update_prefab()
    {
    }
    public override void from_json_data(Hashtable data)
    {
        base.from_json_data(data);
        update_prefab();
    }

    protected override void update_on_upgrade(Hashtable data, Baseclass new_class)
    {
        // An upgraded turret is stored as fully charged to the new class capacity.
        data["output"] = new_class.capacity;
    }

    private int ChargesInQueueNumber
    {
        get
        {
            int number = 0;
            // Sums the counts of queued charge commands whose object_id is this turret.
            Config.request_queue.with_commands("charge", (r) =>
            {
                if (id == (int)r.data["object_id"])
                {
                    number += (int)r.data["count"];
                }
            });
            return number;
        }
    }

    public bool CanCharge
    {
        get { return !is_upgrading && !IsCageFull; }
    }

    public bool IsCageFull
    {
        get { return (int)output + ChargesInQueueNumber >= base_class.capacity; }
    }

    public bool IsCageEmpty
    {
        get { return (int)output <= 0; }
    }

    public override bool disable_ai
    {
        get { return IsCageEmpty; }
    }

    public int AvailableNumberToCharge
    {
        get { return base_class.capacity - (int)output - ChargesInQueueNumber; }
    }

    //--------------
    // Private functions
    //--------------

    private void AddChargeButtonToMenu()
    {
        Hashtable loot = Config.reward_manager.get_drop("charge", base_class.costs);
        int need_gold = -(int)loot["money"];
        _current_menu.add_charge_button(need_gold);
    }

    private void AddChargeFullButtonToMenu()
    {
        Hashtable loot = Config.reward_manager.get_drop("charge", base_class.costs, AvailableNumberToCharge);
        int need_gold = -(int)loot["money"];
        _current_menu.add_charge_full_button(need_gold);
    }



    protected override void tick()
    {
        base.tick();

        if (ShouldShowRechargeIcon)
        {
            ShowRechargeIcon();
        }
        else
        {
            HideRechargeIcon();
        }
    }

    public void ShowRechargeIcon()
    {
        if (recharge_icon == null)
        {
            recharge_icon = Config.gui_manager.add_recharge_icon_for_object(this);
        }

        if (!recharge_icon.activeSelf)
        {
            recharge_icon.SetActive(true);
        }
    }

    private void HideRechargeIcon()
    {
        if (recharge_icon != null && recharge_icon.activeSelf)
        {
            recharge_icon.SetActive(false);
        }
    }
    
    public bool ShouldShowRechargeIcon
    {
        get { return id != -1 && !is_upgrading && IsCageEmpty; }
    }
}
