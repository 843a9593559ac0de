/*
 * Empty subclass of GallarStorageControlerBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class GallarStorageLevel7 : GallarStorageControlerBase {

}
