/*
 * An empty subclass that keeps every AuraSkill behavior unchanged.
 */
using UnityEngine;

public class TimeStopperScrollSkillLevel7 : AuraSkill
{
}
