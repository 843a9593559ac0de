/*
 * Declares nothing of its own; all behavior comes from BonusObjectBase.
 */
using UnityEngine;

public class Derbis1 : BonusObjectBase {

}
