/*
 * Adds no members, so it behaves exactly as HumanAltarControllerBase does.
 */
using UnityEngine;

public class HumanAltarLevel2 : HumanAltarControllerBase {

}
