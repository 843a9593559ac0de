/// <summary>
/// Old name of the editor mode, where units use the dev upgrade levels.
/// </summary>
public static class MODE
{
	public const StageMode DEV = StageMode.MODE_PVE_EDITOR;
}
