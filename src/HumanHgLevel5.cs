/// <summary>
/// Declares a distinct type that adds nothing to HeadquarterBase, not overriding is_hq.
/// </summary>
public class HumanHgLevel5 : HeadquarterBase
{
}
