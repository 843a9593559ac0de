using System.Globalization;
using UnityEngine;

/// <summary>
/// Colours as 0xRRGGBB ints and hex strings.
/// </summary>
public static class ColorExtensions
{
	public static Color FromIntColor(this int color)
	{
		return new Color((color >> 16 & 255) / 255f, (color >> 8 & 255) / 255f, (color & 255) / 255f);
	}

	public static int GetIntColor(this Color color)
	{
		return channel(color.r) << 16 | channel(color.g) << 8 | channel(color.b);
	}

	/// <summary>
	/// "RRGGBB".
	/// </summary>
	public static Color FromHexColor(string hex)
	{
		return FromIntColor(int.Parse(hex, NumberStyles.HexNumber));
	}

	/// <summary>
	/// Two clan icon colours in one tint: each channel holds the first colour in its high four
	/// bits and the second in its low four, for the icon shader to split.
	/// </summary>
	public static Color PackClanIconColors(Color first, Color second)
	{
		return new Color(pack(first.r, second.r), pack(first.g, second.g), pack(first.b, second.b));
	}

	static float pack(float high, float low)
	{
		return ((channel(high) >> 4 << 4) | channel(low) >> 4) / 255f;
	}

	static int channel(float value)
	{
		return Mathf.Clamp(Mathf.RoundToInt(value * 255f), 0, 255);
	}
}
