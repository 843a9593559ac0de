/*
 * Empty subclass of SkillScrollBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class DvastationScrollLevel9 : SkillScrollBase {

}
