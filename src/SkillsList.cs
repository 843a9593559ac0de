/// <summary>
/// List type over Baseclass entries, built on DataListBase, adding no members.
/// </summary>
public class SkillsList : DataListBase<SkillsList, Baseclass>
{
    public SkillsList(){ }
}
