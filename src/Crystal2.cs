/*
 * Declares nothing of its own; all behavior comes from NatureObjectBase.
 */
using UnityEngine;

public class Crystal2 : NatureObjectBase {

}
