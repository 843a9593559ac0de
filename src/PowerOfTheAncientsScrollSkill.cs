/// <summary>
/// Ten aura skill types, a base type and levels 2 to 10, each with no members of its own, so all
/// behaviour comes from AuraSkill.
/// </summary>
public class PowerOfTheAncientsScrollSkill : AuraSkill
{
}

public class PowerOfTheAncientsScrollSkillLevel10 : AuraSkill
{
}

public class PowerOfTheAncientsScrollSkillLevel2 : AuraSkill
{
}

public class PowerOfTheAncientsScrollSkillLevel3 : AuraSkill
{
}

public class PowerOfTheAncientsScrollSkillLevel4 : AuraSkill
{
}

public class PowerOfTheAncientsScrollSkillLevel5 : AuraSkill
{
}

public class PowerOfTheAncientsScrollSkillLevel6 : AuraSkill
{
}

public class PowerOfTheAncientsScrollSkillLevel7 : AuraSkill
{
}

public class PowerOfTheAncientsScrollSkillLevel8 : AuraSkill
{
}

public class PowerOfTheAncientsScrollSkillLevel9 : AuraSkill
{
}
