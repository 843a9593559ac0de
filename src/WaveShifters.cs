/*
 * Declares no members; all behavior comes from InstantSkill.
 */
using UnityEngine;

public class WaveShifters : InstantSkill 
{
	
}
