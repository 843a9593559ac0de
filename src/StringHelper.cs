using System;
using System.Globalization;
using System.Text;

/// <summary>
/// Text helpers: amounts with digit groups, durations and dates, chat text clean-up.
/// </summary>
public static class StringHelper
{
	/// <summary>
	/// 1234567 with " " gives "1 234 567"; fractions keep up to two digits.
	/// </summary>
	public static string format_cost(this double value, string separator = " ")
	{
		NumberFormatInfo format = new NumberFormatInfo();
		format.NumberGroupSeparator = separator;
		format.NumberDecimalSeparator = ".";
		return value.ToString("#,0.##", format);
	}

	public static string format_cost(this long value, string separator = " ")
	{
		return format_cost((double)value, separator);
	}

	public static string format_cost(this int value, string separator = " ")
	{
		return format_cost((double)value, separator);
	}

	/// <summary>
	/// The largest units first, at most `parts` of them and none after a zero unit: 93784 s gives
	/// "1d 2h" for two parts, 3600 s gives "1h". As a timer it gives "26:03:04".
	/// </summary>
	public static string seconds_to_time(this int seconds, int parts = 2, bool timer = false)
	{
		if (seconds < 0) seconds = 0;
		if (timer) return seconds_to_timer(seconds);

		int[] values = { seconds / 86400, seconds / 3600 % 24, seconds / 60 % 60, seconds % 60 };
		string[] units = { "d", "h", "m", "s" };
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < values.Length && parts > 0; i++)
		{
			if (values[i] == 0)
			{
				if (text.Length == 0) continue;
				break;
			}
			if (text.Length > 0) text.Append(' ');
			text.Append(values[i]).Append(units[i]);
			parts--;
		}
		return text.Length == 0 ? "0s" : text.ToString();
	}

	public static string seconds_to_time(this float seconds, int parts = 2, bool timer = false)
	{
		return seconds_to_time((int)seconds, parts, timer);
	}

	/// <summary>
	/// "hh:mm:ss".
	/// </summary>
	public static string seconds_to_timer(int seconds)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	public static string seconds_to_hh_mm(int seconds)
	{
		return string.Format("{0:00}:{1:00}", seconds / 3600, seconds / 60 % 60);
	}

	/// <summary>
	/// A Unix time as a local date, with the time of day unless with_time is false.
	/// </summary>
	public static string time_to_date(int unix_time, bool with_time = true)
	{
		DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unix_time).ToLocalTime();
		return date.ToString(with_time ? "dd.MM.yyyy HH:mm" : "dd.MM.yyyy");
	}

	/// <summary>
	/// Drops the characters outside the Basic Multilingual Plane (emoji), which the fonts lack.
	/// </summary>
	public static string RemoveSurrogateParis(this string text)
	{
		StringBuilder result = new StringBuilder(text.Length);
		foreach (char c in text)
		{
			if (!char.IsSurrogate(c)) result.Append(c);
		}
		return result.ToString();
	}

	/// <summary>
	/// Keeps printable characters of the Latin, Cyrillic and common punctuation ranges.
	/// </summary>
	public static string stripNonASCII(this string text)
	{
		StringBuilder result = new StringBuilder(text.Length);
		foreach (char c in text)
		{
			if (c >= ' ' && c <= '\u04FF' || c >= '\u2010' && c <= '\u206F') result.Append(c);
		}
		return result.ToString();
	}

	public static string fmt(this string format, params object[] args)
	{
		return string.Format(format, args);
	}

	public static byte[] GetBytes(this string text)
	{
		return Encoding.UTF8.GetBytes(text);
	}
}
