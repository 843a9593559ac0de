/// <summary>
/// Met while the user's hq_level does not exceed the hg_max_level value given.
/// </summary>
public class HGLevelRequirement : RequirementBase
{
	int hg_max_level;
	
	public HGLevelRequirement(object hg_max_level) : base(hg_max_level)
	{
		this.hg_max_level = (int)hg_max_level;
	}
	
	public override bool is_met
	{
		get
		{
			return hg_max_level >= (int)Config.app_user.hq_level;
		}
	}
}
