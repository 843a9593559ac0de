/*
 * Totals the recharge cost of every trap object tagged trap1, trap2 or trap3. It then either
 * charges all of them or asks the player to buy the shortfall.
 */
using System.Collections;
using System.Collections.Generic;

public class MinesRechargeManager : Singleton<MinesRechargeManager>
{
	public int get_total_recharge_cost()
	{
		List<ObjectBase> all_traps = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, new string[]{"trap1", "trap2", "trap3"});
		
		int total_recharge_cost = 0;
		
		// Each cached object is cast to ChargableTurretBase, so an object of another type under
		// these tags throws InvalidCastException.
		foreach(ChargableTurretBase mine in all_traps)
		{
			int recharge_cost = mine.charge_cost();
			// Traps with zero or negative cost need no recharge and add nothing.
			if(recharge_cost <= 0)
				continue;
			total_recharge_cost+=recharge_cost;
		}
		return total_recharge_cost;
	}
	
	public void reactivate_mines()
	{
		List<ObjectBase> mines_list = new List<ObjectBase>();
		int total_recharge_cost = 0;
		
		List<ObjectBase> all_traps = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, new string[]{"trap1", "trap2", "trap3"});
		
		foreach(ChargableTurretBase mine in all_traps)
		{
			int recharge_cost = mine.charge_cost();
			if(recharge_cost <= 0)
				continue;
			
			mines_list.Add(mine);
			total_recharge_cost+=recharge_cost;
		}
		
		// Example: costs 30 and 50 with 60 money give a shortfall of 20. The dialog receives this
		// method as its callback, so after buying, the whole check runs again.
		if(total_recharge_cost > Config.app_user.money)
		{
			// Not enough $, need to buy more
			Hashtable data = new Hashtable();
			data.Add("money", total_recharge_cost - Config.app_user.money);
			data.Add("buy_callback", new SimpleDelegate(reactivate_mines));
			NoMoneyDialog.show_dialog(data);			
		}
		else
		{
			// No trap is charged unless the full total is covered.
			foreach(ChargableTurretBase mine in mines_list){
				mine.TryCharge();
			}
		}
		
		// Reset gui tool
		Config.field.set_tool("none");
	}
}
