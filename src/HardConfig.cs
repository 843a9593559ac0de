/*
 * Holds build-wide constants as statics that the static constructor sets once, before any member
 * is first used. data_servers picks one of two server lists according to Config.useApproveServer,
 * while static_data_servers has no such switch. The field values describe a square grid with an
 * inner build zone. Four Hashtables configure statistics services by string keys, and their boxed
 * values must be read back with their exact types.
 */
using System.Collections;

public class HardConfig
{
	public static int version;

	public static int replay_version;

	public static string bundle_id;

	public static string bundle_version;

	public static int bundle_version_code;

	public static string product_name;

	public static string company_name;

	public static string release_key;

	public static int[] release_header;

	public static string social_network;

	public static string iap_network;

	public static string sync_network;

	public static int field_unit_cells;

	public static int field_build_zone_x;

	public static int field_build_zone_y;

	public static int field_build_zone_width;

	public static int field_build_zone_height;

	public static int field_height;

	public static int field_width;

	public static int field_padding;

	/// <summary>
	/// Returns _data_servers_approve when Config.useApproveServer is true and _data_servers
	/// otherwise. The flag is read on every access, so changing it later switches the list that
	/// callers get.
	/// </summary>
	public static string[] data_servers
	{
		get
		{
			return (!Config.useApproveServer) ? HardConfig._data_servers : HardConfig._data_servers_approve;
		}
	}

	static HardConfig()
	{
		HardConfig.version = 0x54;
		HardConfig.replay_version = 2;
		HardConfig.bundle_id = "com.nortatro.starbattle";
		HardConfig.bundle_version = "1.0.187";
		HardConfig.bundle_version_code = 24;
		HardConfig.product_name = "Star Battle: Inception";
		HardConfig.company_name = "Cylavik Europe";
		HardConfig.release_key = "RELEASE_KEY_PLACEHOLDER";
		HardConfig.release_header = new int[]
		{
			0x7D,
			0x40,
			0x62,
			0x5B
		};
		HardConfig.social_network = "mobile";
		HardConfig.iap_network = "google_iap";
		HardConfig.sync_network = "gpg";
		HardConfig.field_unit_cells = 4;
		// The build zone starts 10 cells in on both axes and is 0x20 = 32 cells wide and high. It
		// therefore spans cells 10 to 41 inside the 0x34 = 52 square field and leaves 10 cells
		// beyond its far edge.
		HardConfig.field_build_zone_x = 10;
		HardConfig.field_build_zone_y = 10;
		HardConfig.field_build_zone_width = 0x20;
		HardConfig.field_build_zone_height = 0x20;
		HardConfig.field_height = 0x34;
		HardConfig.field_width = 0x34;
		HardConfig.field_padding = 6;
		HardConfig._data_servers = new string[]
		{
			"http://sb.gameserver.example/Server_and/"
		};
		HardConfig._data_servers_approve = new string[]
		{
			"http://sb.gameserver.example/Server_and/"
		};
		HardConfig.static_data_servers = new string[]
		{
			"http://sb.gameserver.example/Server_and/"
		};
		// Each statistics table maps string keys to boxed values: enabled is a bool, the mask and
		// flag are ints, and conversion_rate is a float. A reader that unboxes the float 100f as
		// an int would throw InvalidCastException.
		HardConfig.statistic_dordavio = new Hashtable
		{
			{
				"enabled",
				true
			},
			{
				"server",
				"https://statex.tracking.example/track.php"
			},
			{
				"app_key",
				"DORDAVIO_APP_KEY_PLACEHOLDER"
			},
			{
				"ignored_users_role_mask",
				1
			},
			{
				"flag",
				1
			}
		};
		// Same layout as statistic_dordavio, plus a float conversion_rate.
		HardConfig.statistic_ga = new Hashtable
		{
			{
				"enabled",
				true
			},
			{
				"game_key",
				"GA_GAME_KEY_PLACEHOLDER"
			},
			{
				"secret_key",
				"GA_SECRET_KEY_PLACEHOLDER"
			},
			{
				"api_key",
				"GA_API_KEY_PLACEHOLDER"
			},
			{
				"conversion_rate",
				100f
			},
			{
				"ignored_users_role_mask",
				1
			},
			{
				"flag",
				6
			}
		};
		HardConfig.statistic_delta_dna = new Hashtable
		{
			{
				"enabled",
				true
			},
			{
				"api_key",
				"DELTA_DNA_API_KEY_PLACEHOLDER"
			},
			{
				"collect_url",
				"http://collect4601strbt.deltadna.net/collect/api"
			},
			{
				"engage_url",
				"http://engage4601strbt.deltadna.net"
			},
			{
				"conversion_rate",
				100f
			},
			{
				"ignored_users_role_mask",
				1
			},
			{
				"flag",
				8
			}
		};
		// Unlike the other three tables, this one has no flag key, so looking up flag returns
		// null.
		HardConfig.statistics_apps_flyer = new Hashtable
		{
			{
				"enabled",
				true
			},
			{
				"dev_key",
				"APPSFLYER_DEV_KEY_PLACEHOLDER"
			},
			{
				"ignored_users_role_mask",
				1
			}
		};
	}

	private static string[] _data_servers;

	private static string[] _data_servers_approve;

	public static string[] static_data_servers;

	public static Hashtable statistic_dordavio;

	public static Hashtable statistic_ga;

	public static Hashtable statistic_delta_dna;

	public static Hashtable statistics_apps_flyer;
}
