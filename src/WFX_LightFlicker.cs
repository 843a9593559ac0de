/*
 * Toggles the light on and off, holding each state until time seconds have passed, which is 0.05
 * by default.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour
{
	private float timer;
	public float time=0.05f;

	void Start ()
	{
		timer = time;
		StartCoroutine("Flicker");
	}

	IEnumerator Flicker()
	{
		while(true)
		{
			light.enabled = !light.enabled;
			do
			{
				timer -= Time.deltaTime;

				yield return null;
			} while (timer > 0);
			// The do-while yields at least once, so each state lasts at least one frame.
			timer = time;
		}
	}
}
