/*
 * Declares an empty subclass inheriting all behavior from NatureObjectBase unchanged.
 */
using UnityEngine;

public class Ruins2 : NatureObjectBase
{
}
