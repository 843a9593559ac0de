/// <summary>
/// Old names of two stage modes: classic is the editor's (MODE.DEV, where units take the dev upgrade levels).
/// </summary>
public static class GameMode
{
	public const StageMode classic = MODE.DEV;
	public const StageMode Battle = StageMode.MODE_PVP_BATTLE;
}
