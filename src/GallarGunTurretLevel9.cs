/*
 * Declares nothing of its own; all behavior comes from GallarTurretBase.
 */
using UnityEngine;

public class GallarGunTurretLevel9 : GallarTurretBase {

}
