/*
 * Empty subclass of GallarArtilleryTurretControlerBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class GallarArtileryTurretLevel7 : GallarArtilleryTurretControlerBase {

}
