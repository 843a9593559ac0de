/*
 * Empty subclass of MeleeUnitBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class GallarServant : MeleeUnitBase {}
