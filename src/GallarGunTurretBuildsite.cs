/*
 * Declares nothing of its own; all behavior comes from BuildingBase.
 */
using UnityEngine;

public class GallarGunTurretBuildsite : BuildingBase {

}
