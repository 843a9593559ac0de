/// <summary>
/// Declares a distinct type that adds nothing to HumanCacheControllerBase.
/// </summary>
public class HumanCacheLevel3 : HumanCacheControllerBase
{
}
