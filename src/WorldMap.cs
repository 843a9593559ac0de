/// <summary>
/// Old world map; only its mode names are still used.
/// </summary>
public class WorldMap
{
	public static class GameplayMode
	{
		// No demo mode is ever entered: MODE_NONE is never set.
		public const StageMode DEMO = StageMode.MODE_NONE;
	}
}
