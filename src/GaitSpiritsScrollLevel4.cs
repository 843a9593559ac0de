/*
 * Declares nothing of its own; all behavior comes from SkillScrollBase.
 */
using UnityEngine;

public class GaitSpiritsScrollLevel4 : SkillScrollBase { }
