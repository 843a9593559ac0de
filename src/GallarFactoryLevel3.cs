/*
 * Declares nothing of its own; all behavior comes from UnitsFactoryBase.
 */
using UnityEngine;

public class GallarFactoryLevel3 : UnitsFactoryBase {

}
