/*
 * Met when any user hero's exp_to_max_level reaches the experience listed for the quest's
 * difficulty.
 */
using System.Collections;

public class HeroExpNeededRequirement : RequirementBase
{
	Hashtable exp;
	
	public HeroExpNeededRequirement(object exp) : base(exp)
	{
		this.exp = exp as Hashtable;
	}
	
	public override bool is_met
	{
		get
		{
			// Keys are the difficulty plus one as text; for example, difficulty 0 reads key "1".
			int needed_exp = (int)exp[(quest as DailyQuestBase).difficulty + 1 + string.Empty];
			foreach(HeroItem item in HeroesManager.user_heroes())
			{
				if(item.exp_to_max_level >= needed_exp) return true;
			}
			
			return false;
		}
	}
}
