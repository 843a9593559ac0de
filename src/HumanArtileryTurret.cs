/*
 * Empty subclass of HumanArtileryControllerBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class HumanArtileryTurret : HumanArtileryControllerBase {}
