/*
 * Declares no members of its own, so it behaves exactly like HeroScrollBase.
 */
using UnityEngine;

public class AncientHeroScrollPackX6 : HeroScrollBase
{
}
