/*
 * Declares a scroll type with no members of its own.
 */
using UnityEngine;

public class HeroScrollBase : ScrollBase
{

}
