/// <summary>
/// Declares a distinct type that adds nothing to HumanFactoryControllerBase.
/// </summary>
public class HumanFactoryLevel2 : HumanFactoryControllerBase
{
}
