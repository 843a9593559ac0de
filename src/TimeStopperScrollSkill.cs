/*
 * Declares no members, so it behaves exactly as AuraSkill does.
 */
using UnityEngine;

public class TimeStopperScrollSkill : AuraSkill
{
}
