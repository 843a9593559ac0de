/*
 * Holds one owned upgrade's level and skill index, with its catalog entry looked up by id at
 * construction.
 */
using UnityEngine;
using System.Collections;

public class UserUpgrade
{
	public int upgrade_id;
	public int skill_index
	{
		get {
			return _skill_index;
		}
		set {
			_skill_index = value;
		}
	}

	public PInt level;
	public UpgradeBaseclass baseclass;
	int _skill_index;

	public UserUpgrade(int upgrade_id)
	{
		this.upgrade_id = upgrade_id;
		baseclass = UpgradesList.get_by_id(upgrade_id);
	}

	public Hashtable to_json_data()
	{
		var data = new Hashtable();
		data["upgrade_id"] = this.upgrade_id;
		data["level"] = (int)this.level;
		data["skill_index"] = skill_index;
		return data;
	}

	/// <summary>
	/// A missing skill_index keeps the current value.
	/// </summary>
	public void from_json_data(Hashtable data)
	{
		level = int.Parse(data["level"].ToString());
		if (data.ContainsKey("skill_index"))
			_skill_index = int.Parse(data["skill_index"].ToString());
	}
}
