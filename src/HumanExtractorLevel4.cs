/// <summary>
/// Declares a distinct type that adds nothing to HumanExtractorControllerBase.
/// </summary>
public class HumanExtractorLevel4 : HumanExtractorControllerBase
{
}
