/// <summary>
/// Object-type bits of object_mask (the ObjectsInRadiusManager.TARGET_* values).
/// </summary>
public enum BaseObjectType
{
	GROUND = ObjectsInRadiusManager.TARGET_ALLY_BUILDING,
	MINE = ObjectsInRadiusManager.TARGET_ENEMY_TRAPS
}
