/*
 * Each enable plays a drop-and-splash sequence: the drop plane falls from 100 units up, then is
 * hidden while the splash plane grows, then the splash fades. The first enable caches the plane
 * and the splash material.
 */
using UnityEngine;

public class DeployEffect : MonoBehaviour {
    public Transform drop_plane;
    public Transform splash_plane;
	
	GameObject plane_go;
    
	float _timer;
	Material _material;

	void OnEnable()
	{
		_timer = 0;
		if (!plane_go)
		{
			plane_go = drop_plane.gameObject;
			_material = splash_plane.renderer.material;
		}

		_material.SetFloat("_Alpha", 1f);
		plane_go.SetActive(true);
		splash_plane.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		drop_plane.localPosition = Vector3.up * 100;
	}
	
	void Update() 
    {
		_timer += Time.deltaTime;
		if (_timer > 0.6f)
		{
			return;
		}
		else if (_timer > 0.4f)
		{
			// Alpha is (0.5 - t) * 10: 1 at 0.4 seconds, 0 at 0.5 and -1 at 0.6, after which
			// updates stop.
			_material.SetFloat("_Alpha", (0.1f - _timer + 0.4f) *10f);
		}
		else if (_timer > 0.25f)
		{
			plane_go.SetActive(false);
			Vector3 scale = splash_plane.localScale;
			scale = scale + (Vector3.one * 5) * Time.deltaTime;
			splash_plane.localScale = scale;
		}
		else
		{
			// At 400 units per second the plane covers its 100-unit height in the first 0.25
			// seconds.
			drop_plane.Translate(Vector3.down * 400 * Time.deltaTime);
		}
	}
}
