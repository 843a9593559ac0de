/*
 * Empty subclass of GallarBarrakControlerBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class GallarBarraksLevel4 : GallarBarrakControlerBase {

}
