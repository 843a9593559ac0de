/*
 * Stores the whole pve.json as one parsed table, with keys named x and y converted to floats at
 * any depth.
 */
using System.Collections;
using UnityEngine;

public class PveList
{
	public static Hashtable data;
}

public class PveParser : BaseParser
{

	public PveParser ()
	{
		add_float_fields (new string[]
		                  {
							"x",
							"y",
						});
	}
	
	override public void load_classes (string data)
	{
		PerfomanceHelper.start_measure ("PVE parser");
		
		Hashtable ht = MiniJsonExtensions.hashtableFromJson (data);		
		// Overwrites any previous PVE data.
		PveList.data = parse_hashtable (ht);
		
		PerfomanceHelper.end_measure_and_print ("PVE parser", false);
	}
}
