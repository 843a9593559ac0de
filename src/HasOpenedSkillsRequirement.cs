/*
 * Counts available units whose opened-skill count reaches need_skills_number, and is met once that
 * count reaches units_number. Both values come from the data table and default to zero, so an
 * empty table is always met.
 */
using System.Collections;
using System.Collections.Generic;

public class HasOpenedSkillsRequirement : RequirementBase
{
	int need_skills_number;
	int units_number;
	
	public HasOpenedSkillsRequirement(object data)	: base(data)
	{
		need_skills_number = RtsHash.get_int(data as Hashtable, "need_skills_number", 0);
		units_number = RtsHash.get_int(data as Hashtable, "units_number", 0);
	}
	
	public override bool is_met
	{
		get
		{
			int count = 0;
			List<Baseclass> units = UnitsCapacityManager.get_available_units();
			
			foreach(Baseclass unit in units)
			{
				if(UpgradesManager.get_unit_opened_skills_number(unit) >= need_skills_number) count++;
			}
			
			return count >= units_number;
		}
	}
}
