/*
 * Places decorative props on the field. When the player's prop timer has expired and the count of
 * cached props is under the limit, one prop class is picked by a weighted roll and a free spot is
 * searched for. A create_prop command is then queued.
 */
using UnityEngine;
using System.Collections;

public class PropsManager {

	public static void check_props() {
		if(Config.is_player_user() && !TutorialManager.tutorial_active) {
			// Seeding from server time makes the spot search produce the same sequence of
			// positions for the same server time.
			UnityEngine.Random.seed = Config.scene.server_time;
			check_default_props();
		}
	}

	private static void check_default_props() {
		if(Config.app_user.props_time < Config.scene.server_time) {
			int props_count = FieldCacheManager.count(FieldCacheManager.TAG_CACHE, "prop");
			if(props_count < SharedConfig.props_max_count) {
				create_prop();
			}
		}
	}

	private static void check_ny_spruce() {
		int props_time_elapsed = Config.scene.server_time - Config.app_user.get_counter<int>("ny_spruce_time", 0);
		if(props_time_elapsed > SharedConfig.ny_spruce_interval) {
			int props_count = FieldCacheManager.count(FieldCacheManager.TAG_CACHE, "ny_spruce");
			if(props_count < SharedConfig.ny_spruce_max_count) {
				create_spruce();
			}
		}
	}

	private static void create_prop() {
		bool created = false;
		System.Random random = new System.Random();
		// The roll is 0 to 99 and is compared with a running sum of weights; with weights 30 and
		// 70, rolls 0 to 30 pick the first and 31 to 99 the second, in the Hashtable's enumeration
		// order.
		int rand_val = random.Next(0,100);
		int sum = 0;
		foreach(DictionaryEntry entry in SharedConfig.props) {
			sum += (int)entry.Value;
			if(rand_val <= sum) {
				Baseclass b = ObjectBase.class_baseclass_from_name(entry.Key.ToString());
				// Retries up to once per interior cell until a free spot is found. Range excludes its
				// maximum, so x and y keep two cells clear of every edge.
				int max_attempts = (HardConfig.field_width-4) * (HardConfig.field_height-4);
				for(int attempt = 0; attempt < max_attempts; attempt++) {
					int x = UnityEngine.Random.Range(2, HardConfig.field_width-2);
					int y = UnityEngine.Random.Range(2, HardConfig.field_height-2);
					if(Config.field.can_place(x,y,b.width,b.height, AddObjectDlag.CHECH_BUILD_ZONE)) {
						Config.request_queue.add_queued_command("create_prop", new Hashtable {
							{"class", b.item_name},
							{"x", x},
							{"y", y}
						});
						created = true;
						break;
					}
				}
			}
			// If no spot was found the loop goes on, and every later entry also passes the sum
			// test, so the next class is tried.
			if(created) {
				break;
			}
		}
	}

	private static void create_spruce() {
		Baseclass b = ObjectBase.class_baseclass_from_name(SharedConfig.ny_spruce_class);
		while(true) {
			int x = UnityEngine.Random.Range(2, HardConfig.field_width-2);
			int y = UnityEngine.Random.Range(2, HardConfig.field_height-2);
			if(Config.field.can_place(x,y,b.width,b.height, AddObjectDlag.CHECH_BUILD_ZONE)) {
				Config.request_queue.add_queued_command("create_ny_spruce", new Hashtable {
					{"x", x},
					{"y", y}
				});
				break;
			}
		}
	}


	public static Hashtable process_local_create_prop(Hashtable json, RequestData RequestData) {
		return null;
	}
}
