/*
 * Declares nothing of its own; all behavior comes from GallarCampControlerBase.
 */
using UnityEngine;

public class GallarCampLevel7 : GallarCampControlerBase {

}
