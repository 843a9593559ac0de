/*
 * Empty subclass of GallarTurretBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class GallarGunTurretTutorial : GallarTurretBase {

}
