using UnityEngine;

/// <summary>
/// Adds no behaviour; everything comes from AuraSkill and its configuration.
/// </summary>
public class ShieldOfFaithScrollSkillLevel9 : AuraSkill
{
}
