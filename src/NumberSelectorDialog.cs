/*
 * Holds an integer counter shown in a label. The counter is bounded by min_value and max_value and
 * moves by step_value. init_dialog sets the private properties by name from the parameter table
 * through reflection, and Start resets the counter to the minimum. Increment and Decrement move it
 * one step and skip values marked by free_index. Every change of value updates the label and
 * raises number_changed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/*
 * Control is made by script and only displays current number of items.
 * 
 * */
public class NumberSelectorDialog : BaseDialog
{
	#region Controls
	public UILabel _used_label;
	#endregion

	#region Unknown
	public override void Start()
	{
		// The setter ignores a value equal to the current one. With min_value 0 the label keeps
		// its prefab text until the first real change.
		current_value = min_value;
	}
	#endregion
	#region Properties
	private int _step_value = 1;
	private int step_value
	{
		get { return _step_value; }
		set { _step_value = value; }
	}

	private int _min_value = 0;
	private int min_value
	{
		get { return _min_value; }
		set { _min_value = value; }
	}
	
	private int _max_value = 10;
	private int max_value
	{
		get { return _max_value; }
		set { _max_value = value; }
	}

	private int _current_value = 0;
	public int current_value
	{
		get { return _current_value; }
		set 
		{ 
			if (_current_value != value)
			{
				// Out-of-range values are clamped rather than rejected. With min 0 and max 10, 12
				// becomes 10 and -3 becomes 0.
				_current_value = (value <= max_value ? (value >= min_value ? value : min_value) : max_value);
				_used_label.text = current_value.ToString();

				if (number_changed != null) {
					number_changed();
				}
			}
		}
	}
	/// <summary>
	/// Maps property names to their PropertyInfo. It is built once in the static constructor and
	/// shared by all instances.
	/// </summary>
	private static Dictionary<string, System.Reflection.PropertyInfo> current_class_info;
	
	static NumberSelectorDialog() {
		current_class_info = new Func<Dictionary<string, PropertyInfo>>(()=> {
			Type type = System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType;
			Dictionary<string, System.Reflection.PropertyInfo> dic = new Dictionary<string, System.Reflection.PropertyInfo>();

			// Only non-public instance properties that have a setter are collected, so the public
			// current_value cannot be set by name.
			foreach(var info in type.GetProperties(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)) {
				if (info.CanWrite) {
					dic.Add(info.Name, info);
				}
			}
			return dic;
		})();
	}

	private int free_index { get; set; }

	private System.Action _number_changed;
	private System.Action number_changed { get; set; }
	#endregion

	#region Helpers
	private void AssignValue(string name, object value) 
	{
		// A null name and unknown names are ignored silently. A null value reaches GetType below
		// and throws.
		if (name != null && current_class_info.ContainsKey(name)) {
			// IsAssignableFrom needs a compatible runtime type. For example, a boxed long aimed at
			// an int property is skipped with a warning, not converted.
			if (current_class_info[name].PropertyType.IsAssignableFrom(value.GetType())) {
				current_class_info[name].SetValue(this, value, null);
			} else {
				Debug.LogWarning(string.Format("Incompartible types. Attempt to assign {0} to {1}, skipping.", value.GetType(), current_class_info[name].PropertyType));
			}
		}
	}
	#endregion

	#region callbacks
	public override void init_dialog (System.Collections.Hashtable @params)
	{
		// Each key goes through AssignValue, so only names found in current_class_info take
		// effect.
		foreach(var key in @params.Keys) {
			AssignValue(key.ToString(), @params[key]);
		}
	}
		
	private void Increment()
	{
		int next_val = current_value + step_value;
		// With free_index 5 and step 1, stepping from 3 gives 4, and 4 % 5 == 4 bumps it to 5. A
		// negative next_val leaves a negative remainder, so it never matches.
		if (free_index > 0 && next_val % free_index == free_index - 1)
			next_val++;
		
		current_value =  next_val;
	}
	
	private void Decrement()
	{
		// Skips the same values going down. From 5 the step lands on 4, which is bumped to 3.
		var next_val = current_value - step_value;
		if (free_index > 0 && next_val % free_index == free_index - 1)
			next_val--;
		
		current_value = next_val;
	}
	#endregion
}
