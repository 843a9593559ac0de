using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;



// ReSharper disable once CheckNamespace
/// <summary>
/// Shop for buildings.
/// </summary>
public class BuildingShopDialog : GridShopDialog<BuildingShopDialog>
{
	public static string get_prefab_path()
	{
		return "Dialogs/BuildsShopDialog";
	}

	protected override GameObject get_item_prefab()
	{
		return ResourcesManager.GetPrefab("UIItems/BuyBuildingDialogItem") as GameObject;
	}
	
	public override int item_width { get { return 236; } } // Size of item for adding to container
	public override int item_height { get { return 305; } } // Size of item for adding to container
	public override int margin_height { get { return -148; } }

	/// <summary>
	/// Method for retrive specific dialog item from items list.
	/// If item with required key (building tag) does not found, return null.
	/// </summary>
	/// <returns>The dialog item.</returns>
	/// <param name="building_tag">Building tag (key).</param>
	public BuildingsDialogItem get_dialog_item(string building_tag)
	{
		// Returns the first item whose building tag matches, or null when none does.
		return _items.Find(item => (item as BuildingsDialogItem).baseclass.tag == building_tag) as BuildingsDialogItem;
	}

	protected override object[] sort(object[] content)
	{
		List<Baseclass> list = new List<Baseclass>();
		foreach (Baseclass baseclass in content)
		{
			list.Add(baseclass);
		}

		// Sorts ascending by _sort_id. List.Sort is not stable, so buildings with equal ids may
		// appear in any order.
		list.Sort((Baseclass u1, Baseclass u2) =>
		          {
			          int u1_sort_id = u1.get_param<int>("_sort_id");
			          int u2_sort_id = u2.get_param<int>("_sort_id");
			          return u1_sort_id.CompareTo(u2_sort_id);

		          });
		return list.ToArray();
	}
}
