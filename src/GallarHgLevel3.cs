/*
 * Adds no members, so it behaves exactly as GallarHqControlerBase does.
 */
using UnityEngine;

public class GallarHgLevel3 : GallarHqControlerBase {

}
