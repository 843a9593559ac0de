/// <summary>
/// Decor flag that, after its prefab loads, passes the class parameters _flag_x and _flag_y to the
/// prefab's FlagUV component, or logs a warning when the component is absent.
/// </summary>
public class FlagBase : DecorBase
{
    public FlagBase()
        : base()
    {
    }

    public override void on_prefab_loaded()
    {
        base.on_prefab_loaded();

        FlagUV flaguv = _prefab.GetComponent<FlagUV>();

        if (flaguv)
        {
            int x = base_class.get_param<int>("_flag_x");
            int y = base_class.get_param<int>("_flag_y");

            flaguv.set_flag_uv(x, y);
        }
        else UnityEngine.Debug.LogWarning("Flag " + this + " has no FlagUV component", this);

    }
}
