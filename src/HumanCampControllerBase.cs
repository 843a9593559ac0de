/*
 * A camp object type that adds nothing to CampObjectBase.
 */
using UnityEngine;

public class HumanCampControllerBase : CampObjectBase 
{
}
