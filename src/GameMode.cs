/// <summary>
/// Old names of two stage modes.
/// </summary>
public static class GameMode
{
	public const StageMode classic = StageMode.MODE_BUILDER;
	public const StageMode Battle = StageMode.MODE_PVP_BATTLE;
}
