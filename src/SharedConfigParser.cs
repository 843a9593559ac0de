/*
 * Parses shared_config.json as one table with the listed tuning keys as floats and hands it to
 * SharedConfig.init.
 */
using System.Collections;
using UnityEngine;

public class SharedConfigParser : BaseParser
{
	
	public SharedConfigParser ()
	{
		add_float_fields(new string[] {
				"steal_hq_coef",
				"hero_powerup_attribute_bonus" ,
				"steal_extractors_factor",
                "steal_storages_factor",
				"max_deploy_percent" ,
				"connection_time_out",
				"premium_steal_multiplier",
				"premium_units_preduce_descount",
				"premium_hero_bonus",
				"duration",
			});
	}
	
	override public void load_classes (string data)
	{
		PerfomanceHelper.start_measure ("SharedConfig parser");
		
		Hashtable ht = MiniJsonExtensions.hashtableFromJson (data);
		
		// The whole document is parsed at once, so float keys match wherever they appear in the
		// nesting.
		Hashtable parsered_ht = parse_hashtable(ht);
		
		SharedConfig.init(parsered_ht);
		
		PerfomanceHelper.end_measure_and_print ("SharedConfig parser", false);
	}
}
