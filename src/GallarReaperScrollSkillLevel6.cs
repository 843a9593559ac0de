using UnityEngine;

/// <summary>
/// Adds no members; all behaviour is inherited from SummonSkill.
/// </summary>
public class GallarReaperScrollSkillLevel6 : SummonSkill
{
}
