/// <summary>
/// Old GUI base; its tooltip kinds are the TooltipType values.
/// </summary>
public class GUIBase
{
	public static class TooltipType
	{
		public const global::TooltipType String = global::TooltipType.String;
	}
}
