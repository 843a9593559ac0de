/*
 * Empty subclass of UpgradesLaboratoryBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class GallarClanHallLevel3 : UpgradesLaboratoryBase {

}
