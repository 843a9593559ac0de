/// <summary>
/// Declares a distinct build-site type that adds nothing to BuildingBase.
/// </summary>
public class HumanProtonGeneratorBuildsite : BuildingBase
{
}
