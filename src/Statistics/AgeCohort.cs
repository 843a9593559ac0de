/*
 * Describes an age range with a display label; the constants are label strings for named brackets.
 */
namespace Statistics
{
	public class AgeCohort
	{
		public const string _0_12 = "0-12";

		public const string _13_17 = "13-17";

		public const string _18_24 = "18-24";

		public const string _25_29 = "25-29";

		public const string _30_34 = "30-34";

		public const string _35_39 = "35-39";

		public const string _40_49 = "40-49";

		public const string _50_64 = "50-64";

		public const string _65_PLUS = "65+";

		public const string UNKNOWN = "Unknown";

		public int Min
		{
			get;
			set;
		}

		public int Max
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public AgeCohort(int min, int max, string name)
		{
			Min = min;
			Max = max;
			Name = name;
		}

		public bool IsInChohort(int value)
		{
			// Both bounds are inclusive, so a 13 to 17 cohort contains 13 and 17; if Min is above
			// Max, no value matches.
			return value >= Min && value <= Max;
		}
	}
}
