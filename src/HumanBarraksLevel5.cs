/// <summary>
/// Declares a distinct type that adds nothing to HumanBarrakControllerBase.
/// </summary>
public class HumanBarraksLevel5 : HumanBarrakControllerBase
{
}
