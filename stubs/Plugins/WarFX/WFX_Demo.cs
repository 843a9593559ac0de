// Stand-in for the War FX demo script (WFX_Demo): spawns the selected effect prefab.
using UnityEngine;

public class WFX_Demo : MonoBehaviour
{
	public GameObject[] ParticleExamples;
	int exampleIndex;

	public GameObject spawnParticle()
	{
		GameObject particles = (GameObject)Instantiate(ParticleExamples[exampleIndex]);
		particles.SetActive(true);
		return particles;
	}
}
