/*
 * Declares nothing of its own; all behavior comes from GallarBarrakControlerBase.
 */
using UnityEngine;

public class GallarBarraks : GallarBarrakControlerBase {

}
