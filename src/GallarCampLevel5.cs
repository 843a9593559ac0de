/*
 * Empty subclass of GallarCampControlerBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class GallarCampLevel5 : GallarCampControlerBase {

}
