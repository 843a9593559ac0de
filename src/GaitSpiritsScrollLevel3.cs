/*
 * Adds no members, so it behaves exactly as SkillScrollBase does.
 */
using UnityEngine;

public class GaitSpiritsScrollLevel3 : SkillScrollBase { }
