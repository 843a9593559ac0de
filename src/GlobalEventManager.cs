/// <summary>
/// Forwards a wall's destruction to every handler subscribed to on_wall_destoyed, and does nothing
/// when none are subscribed.
/// </summary>
public static class GlobalEventManager
{
    // Fields
    public static OnWallDestory on_wall_destoyed;

    // Methods
    public static void wall_destroyed(ObjectBase wall)
    {
        if (on_wall_destoyed != null)
            on_wall_destoyed(wall);
    }
}
