/*
 * Derives premium state, time left, reward multipliers, shortened stage lengths and coloured names
 * from the connected user's premium flag, or from a stored premium end time compared with server
 * time.
 */
using System.Collections;

public class PremiumAccountManager : Singleton<PremiumAccountManager> {
	public bool premium_is_active {
		get {
			return Config.is_connected && Config.app_user.premium_active;
		}
	}

	public int premium_seconds_left() {
		// Goes negative once the stored end time has passed.
		return (int)Config.app_user.premium_time - Config.scene.server_time;
	}

	public string premium_time_left() {
		return StringHelper.seconds_to_time(premium_seconds_left(), 4, false);
	}

	public float steal_multiplier {
		get {
			if(premium_is_active) {
				// The config value is a bonus fraction, so a bonus of 0.5 gives a multiplier of
				// 1.5.
				return SharedConfig.premium_steal_multiplier + 1;
			}
			return 1.0f;
		}
	}

	public float hero_exp_multiplier {
		get {
			if(premium_is_active) {
				return SharedConfig.premium_hero_bonus + 1;
			}
			return 1.0f;
		}
	}

	public int get_discounted_length(int stage_length) {
		if(premium_is_active) {
			// The cast truncates the discount, so a length of 10 at a rate of 0.15 drops 1.5 to 1
			// and returns 9.
			int discount = (int)(stage_length * SharedConfig.premium_units_preduce_descount);
			return stage_length - discount;
		}
		return stage_length;
	}

	public string premium_name_color {
		get {
			return SharedConfig.premium_name_color;
		}
	}

	public string set_premium_name(User user, string name) {
		if(!Config.is_connected || !user.premium_active) {
			return name;
		}
		return add_premium_color(name);
	}

	public bool check_premium(Hashtable user, string premium_time_field = "premium_time") {
		// The field must exist and parse as an integer later than the server time.
		return (user.ContainsKey(premium_time_field) && int.Parse(RtsHash.get_string(user, premium_time_field,"0")) > Config.scene.server_time);
	}

	public string set_premium_name(Hashtable user, string premium_time_field = "premium_time" ) {
		string name = RtsHash.get_string(user,"name","DELETED");
		if(check_premium(user, premium_time_field)) {
			return add_premium_color(name);
		}
		return name;
	}

	public string add_premium_color(string name) {
		// The trailing "[-]" ends the colour markup opened by premium_name_color.
		return premium_name_color + name + "[-]";
	}

}
