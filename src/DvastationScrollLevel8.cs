/*
 * Declares nothing of its own; all behavior comes from SkillScrollBase.
 */
using UnityEngine;

public class DvastationScrollLevel8 : SkillScrollBase {

}
