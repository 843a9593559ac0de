/*
 * Adds no members, so it behaves exactly as GallarCampControlerBase does.
 */
using UnityEngine;

public class GallarCampLevel3 : GallarCampControlerBase {

}
