/// <summary>
/// Declares a distinct type that adds nothing to HumanRocketLauncherControllerBase.
/// </summary>
public class HumanRocketLauncher : HumanRocketLauncherControllerBase
{
}
