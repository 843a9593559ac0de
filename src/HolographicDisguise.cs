/*
 * Instant skill type that adds no behavior of its own.
 */
using UnityEngine;

public class HolographicDisguise : InstantSkill {
	public HolographicDisguise() {
	}
}
