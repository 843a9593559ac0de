/*
 * Declares no members, so AuraSkill supplies all of its behavior.
 */
using UnityEngine;

public class TimeStopperScrollSkillLevel5 : AuraSkill
{
}
