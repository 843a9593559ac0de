/// <summary>
/// Declares a distinct type that adds nothing to ProtonGeneratorBase.
/// </summary>
public class HumanProtonGeneratorLevel2 : ProtonGeneratorBase
{
}
