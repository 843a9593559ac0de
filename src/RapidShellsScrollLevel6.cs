/*
 * Declares an empty subclass inheriting all behavior from SkillScrollBase unchanged.
 */
using UnityEngine;

public class RapidShellsScrollLevel6 : SkillScrollBase
{
}
