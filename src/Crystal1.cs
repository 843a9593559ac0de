/*
 * Adds no members, so it behaves exactly as NatureObjectBase does.
 */
using UnityEngine;

public class Crystal1 : NatureObjectBase {

}
