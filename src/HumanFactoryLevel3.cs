/// <summary>
/// Declares a distinct type that adds nothing to HumanFactoryControllerBase.
/// </summary>
public class HumanFactoryLevel3 : HumanFactoryControllerBase
{
}
