/// <summary>
/// A base aura type plus eight level types, each with no members of its own, so all behaviour comes
/// from AuraSkill.
/// </summary>
public class ShieldOfFaithScrollSkill : AuraSkill
{

}

public class ShieldOfFaithScrollSkillLevel10 : AuraSkill
{

}

public class ShieldOfFaithScrollSkillLevel2 : AuraSkill
{

}

public class ShieldOfFaithScrollSkillLevel3 : AuraSkill
{

}

public class ShieldOfFaithScrollSkillLevel4 : AuraSkill
{

}

public class ShieldOfFaithScrollSkillLevel5 : AuraSkill
{

}

public class ShieldOfFaithScrollSkillLevel6 : AuraSkill
{

}

public class ShieldOfFaithScrollSkillLevel7 : AuraSkill
{

}

public class ShieldOfFaithScrollSkillLevel8 : AuraSkill
{

}
