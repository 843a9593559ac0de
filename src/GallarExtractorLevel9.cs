/*
 * Adds no members, so it behaves exactly as GallarExtractorControlerBase does.
 */
using UnityEngine;

public class GallarExtractorLevel9 : GallarExtractorControlerBase {

}
