/// <summary>
/// Target masks of skills used directly from code.
/// </summary>
public enum HotSkill
{
	// Enemy buildings, walls, turrets, resources and units.
	nuclear_bomb = 248
}
