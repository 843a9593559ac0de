/*
 * Empty subclass of WallBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class GallarWallLevel6 : WallBase {}
