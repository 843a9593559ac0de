/// <summary>
/// Ten aura skill types, a base type and levels 2 to 10, each with no members of its own, so all
/// behaviour comes from AuraSkill.
/// </summary>
public class RapidShellsScrollSkill : AuraSkill
{

}

public class RapidShellsScrollSkillLevel10 : AuraSkill
{

}

public class RapidShellsScrollSkillLevel2 : AuraSkill
{

}

public class RapidShellsScrollSkillLevel3 : AuraSkill
{

}

public class RapidShellsScrollSkillLevel4 : AuraSkill
{

}

public class RapidShellsScrollSkillLevel5 : AuraSkill
{

}

public class RapidShellsScrollSkillLevel6 : AuraSkill
{

}

public class RapidShellsScrollSkillLevel7 : AuraSkill
{

}

public class RapidShellsScrollSkillLevel8 : AuraSkill
{

}

public class RapidShellsScrollSkillLevel9 : AuraSkill
{

}
