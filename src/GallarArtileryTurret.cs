/*
 * Declares nothing of its own; all behavior comes from GallarArtilleryTurretControlerBase.
 */
using UnityEngine;

public class GallarArtileryTurret : GallarArtilleryTurretControlerBase {

}
