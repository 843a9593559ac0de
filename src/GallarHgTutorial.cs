/*
 * Declares nothing of its own; all behavior comes from GallarHqControlerBase.
 */
using UnityEngine;

public class GallarHgTutorial : GallarHqControlerBase {

}
