/// <summary>
/// A headquarters type whose is_hq override always returns true.
/// </summary>
public class HumanHg : HeadquarterBase
{
    public override bool is_hq
    {
        get
        {
            return true;
        }
    }
}
