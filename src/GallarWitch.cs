/*
 * Adds no members, so it behaves exactly as RangeUnitBase does.
 */
using UnityEngine;

public class GallarWitch : RangeUnitBase {}
