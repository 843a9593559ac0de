/// <summary>
/// Tooltip kinds; TooltipList maps each to its prefab.
/// </summary>
public enum TooltipType
{
	String,
	ScrollDescription
}
