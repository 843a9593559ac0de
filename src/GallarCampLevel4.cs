/*
 * Declares nothing of its own; all behavior comes from GallarCampControlerBase.
 */
using UnityEngine;

public class GallarCampLevel4 : GallarCampControlerBase {

}
