/// <summary>
/// Declares a distinct type that adds nothing to ProtonGeneratorBase.
/// </summary>
public class HumanProtonGeneratorLevel4 : ProtonGeneratorBase
{
}
