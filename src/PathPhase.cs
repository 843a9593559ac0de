/// <summary>
/// Whether a unit is waiting for a path search.
/// </summary>
public enum PathPhase
{
	IDLE,
	SEARCH_PATH
}
