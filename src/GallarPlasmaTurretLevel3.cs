/*
 * Empty subclass of GallarPlasmaTurretControlerBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class GallarPlasmaTurretLevel3 : GallarPlasmaTurretControlerBase {

}
