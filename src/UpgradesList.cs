/// <summary>
/// List type over UpgradeBaseclass entries, built on DataListBase, adding nothing.
/// </summary>
public class UpgradesList : DataListBase<SkillsList, UpgradeBaseclass>
{
    public UpgradesList(){ }
}
