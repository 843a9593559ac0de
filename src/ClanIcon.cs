using UnityEngine;

/// <summary>
/// Clan emblem. icon packs the emblem index and the indices of its two colours
/// (see pack_icon_data); setting it redraws the sprite.
/// </summary>
public class ClanIcon : MonoBehaviour
{
	public static Color[] CLAN_COLORS = new Color[] {
		new Color(0.85f, 0.15f, 0.15f), new Color(0.95f, 0.55f, 0.1f), new Color(0.95f, 0.85f, 0.2f),
		new Color(0.3f, 0.75f, 0.2f), new Color(0.15f, 0.6f, 0.6f), new Color(0.2f, 0.45f, 0.9f),
		new Color(0.5f, 0.25f, 0.8f), new Color(0.9f, 0.4f, 0.7f), new Color(1f, 1f, 1f),
		new Color(0.55f, 0.55f, 0.55f), new Color(0.45f, 0.3f, 0.15f), new Color(0.1f, 0.1f, 0.1f)
	};

	public static string[] CLAN_ICONS = new string[] {
		"clan_icon_1", "clan_icon_2", "clan_icon_3", "clan_icon_4", "clan_icon_5", "clan_icon_6",
		"clan_icon_7", "clan_icon_8", "clan_icon_9", "clan_icon_10", "clan_icon_11", "clan_icon_12"
	};

	public UISprite sprite;

	private int _icon;

	/// <summary>
	/// Emblem in the low byte, first colour in the next, second colour in the third.
	/// </summary>
	public static int pack_icon_data(int icon_index, int color1, int color2)
	{
		return icon_index | color1 << 8 | color2 << 16;
	}

	public int icon
	{
		get { return _icon; }
		set
		{
			_icon = value;
			sprite.spriteName = CLAN_ICONS[(value & 255) % CLAN_ICONS.Length];
			sprite.color = ColorExtensions.PackClanIconColors(CLAN_COLORS[(value >> 8 & 255) % CLAN_COLORS.Length],
				CLAN_COLORS[(value >> 16 & 255) % CLAN_COLORS.Length]);
		}
	}
}
