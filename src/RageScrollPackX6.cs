/*
 * Declares an empty subclass inheriting all behavior from SkillScrollBase unchanged.
 */
using UnityEngine;

public class RageScrollPackX6 : SkillScrollBase
{
}
