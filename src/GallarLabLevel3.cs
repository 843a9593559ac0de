/*
 * Empty subclass of UpgradesLaboratoryBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class GallarLabLevel3 : UpgradesLaboratoryBase {

}
