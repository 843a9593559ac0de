/// <summary>
/// Read-only view over an upgrade's data table; each member fetches one underscore-prefixed key
/// through the inherited get_param.
/// </summary>
public class UpgradeBaseclass : AbstractBaseclass
{
	public UpgradeBaseclass(System.Type base_type, System.Collections.Hashtable data) : base(base_type, data)
	{
	}

	public string name
	{
		get
		{
			return this.get_param<string>("_name");
		}
	}

	public string description
	{
		get
		{
			return this.get_param<string>("_description");
		}
	}

	public string shop_icon
	{
		get
		{
			return this.get_param<string>("_shop_icon");
		}
	}

	public string prefab_preview
	{
		get
		{
			return this.get_param<string>("_preview_prefab_path");
		}
	}

	public float preview_scale
	{
		get
		{
			return this.get_param<float>("_preview_scale", 1f);
		}
	}

	public int max_level
	{
		get
		{
			return this.get_param<int>("_max_level", 1);
		}
	}

	/// <summary>
	/// level is 1-based: level 3 reads _stage_lengths[2], and a level of 0 or one beyond the array
	/// length throws IndexOutOfRangeException.
	/// </summary>
	public int get_total_stage_length(int level)
	{
		int[] param = this.get_param<int[]>("_stage_lengths");
		return param[level - 1];
	}

	/// <summary>
	/// Indexes _require_levels the same 1-based way as get_total_stage_length.
	/// </summary>
	public int get_required_level(int level)
	{
		int[] param = this.get_param<int[]>("_require_levels");
		return param[level - 1];
	}

	public RewardData costs
	{
		get
		{
			return this.get_param<RewardData>("_costs");
		}
	}
}
