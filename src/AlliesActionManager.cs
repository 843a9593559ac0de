/// <summary>
/// Adds nothing to the base action and uses all of ActionManagerBase's defaults.
/// </summary>
public class AlliesActionManager : ActionManagerBase
{
    public AlliesActionManager()
    {
    }
}
