/*
 * Adds no members, so it behaves exactly as GallarBarrakControlerBase does.
 */
using UnityEngine;

public class GallarBarraksLevel5 : GallarBarrakControlerBase {

}
