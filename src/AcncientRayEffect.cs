/*
 * Fades the tint of all child renderers in over 0.3 seconds, then out over 0.5. Start gives every
 * child renderer the first one's material, so one SetColor call drives them all.
 */
using UnityEngine;

public class AcncientRayEffect : MonoBehaviour
{
	Material mat;
	float _timer;

	void OnEnable()
	{
		if (mat)
		{
			mat.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
		}
		_timer = 0;
	}

	public void Start()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		mat = renderers[0].material;
		for (int i = 1; i < renderers.Length; i++)
		{
			renderers[i].material = mat;
		}

		mat.SetColor("_TintColor", new Color(1f, 1f, 1f, 0f));

	}

	public void Update()
	{
		_timer += Time.deltaTime;
		if (_timer <= 0.3f)
		{
			mat.SetColor("_TintColor", new Color(1f, 1f, 1f, _timer / 0.3f));
		}
		else if (_timer <= 0.8f)
		{
			// At 0.55 seconds alpha is 1 - 0.25/0.5 = 0.5.
			mat.SetColor("_TintColor", new Color(1f, 1f, 1f, 1 - (_timer - 0.3f)/0.5f));
		}
	}
}
