/*
 * Merges a queued request into an earlier request of the same kind, then skips the queued one.
 */
using UnityEngine;
using System.Collections.Generic;

public class StackProcessor
{
	/// <summary>
	/// Item counts collect in "ids" as comma-separated id:count pairs. If the parent holds item 5
	/// with no count, it becomes "5:1". Stacking item 5 with count 2 gives "5:3", while stacking
	/// item 7 gives "5:1,7:2".
	/// </summary>
	public static void stack_use_item(RequestData parent, RequestData stack)
	{
		int item_id  = (int)stack.data["item_id"];
		int in_count = !stack.data.ContainsKey("item_count") ? 1 : (int)stack.data["item_count"];
		int my_count = !parent.data.ContainsKey("item_count") ? 1 : (int)parent.data["item_count"];
		string ids = !parent.data.ContainsKey("ids") ? parent.data["item_id"].ToString() + ":" + my_count : parent.data["ids"].ToString();
		
		// These keys are removed so later merges read the collected "ids" string.
		parent.data.Remove("item_id");
		parent.data.Remove("item_count");
		
		string[] stack_ids = ids.Split(',');
		bool exists = false;
		
		for (int i = 0; i < stack_ids.Length; i++)
		{
			string[] data = stack_ids[i].Split(':');
			if (int.Parse(data[0]) == item_id)
			{
				data[1] = (int.Parse(data[1]) + in_count).ToString();
				stack_ids[i] = string.Join(":", data);
				exists = true;
				break;
			}
		}
		
		string new_ids = string.Join(",", stack_ids);
		if (!exists) new_ids += "," + item_id.ToString() + ":" + in_count.ToString();
		
		parent.data["ids"] = new_ids;
		parent.execute_time = stack.execute_time;
		
		stack.skip();
	}
	
	public static void stack_inc_quest(RequestData parent, RequestData stack)
	{
		// Requests for a different quest or counter are left unmerged and are not skipped.
		if ((int)parent.data["quest_id"] != (int)stack.data["quest_id"] ||
			(int)parent.data["counter"] != (int)stack.data["counter"]) return;
		
		string inc_type = (string)stack.data["inc_type"];
		switch (inc_type)
		{
			case "add" : parent.data["count"] = (int)parent.data["count"] + (int)stack.data["count"];		break;
			// With "set", the larger count wins. Any other inc_type leaves the count as it is but
			// still skips the stacked request.
			case "set" : parent.data["count"] = Mathf.Max((int)parent.data["count"], (int)stack.data["count"]);	break;
		}
		stack.skip();
	}
}
