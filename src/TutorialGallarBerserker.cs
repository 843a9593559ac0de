/*
 * Declares an empty subclass inheriting all behavior from MeleeUnitBase unchanged.
 */
using UnityEngine;

public class TutorialGallarBerserker : MeleeUnitBase
{
}
