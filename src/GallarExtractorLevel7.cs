/*
 * Declares nothing of its own; all behavior comes from GallarExtractorControlerBase.
 */
using UnityEngine;

public class GallarExtractorLevel7 : GallarExtractorControlerBase {

}
