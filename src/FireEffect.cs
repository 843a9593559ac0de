/*
 * Starts the particles on enable. Within one second of the expiry time it stops them instead of
 * running the base timer check.
 */
using UnityEngine;

public class FireEffect : AutoDestroyEffect {
	public ParticleSystem particle;

	public void OnEnable() {
		particle.Play();
	}

	public override void Update() {
		if (Time.time > _destroy_timer - 1f) {
			if (particle.isPlaying) {
				particle.Stop();
			}
		} else {
			base.Update();
		}
	}
}
