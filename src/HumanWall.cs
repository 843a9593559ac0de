/*
 * Declares an empty subclass inheriting all behavior from WallBase unchanged.
 */
using UnityEngine;

public class HumanWall : WallBase
{
}
