/*
 * On a click, casts the mouse ray against this collider out to 9999 units and spawns the demo's
 * particle at the hit point, facing along the surface normal.
 */
using UnityEngine;

public class WFX_Demo_Wall : MonoBehaviour {
	public WFX_Demo demo;
	
	void OnMouseDown () {
		RaycastHit hit = new RaycastHit();
		if (collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 9999))
		{
			GameObject p=demo.spawnParticle();
			p.transform.position= hit.point;
			p.transform.rotation = Quaternion.FromToRotation (Vector3.forward,hit.normal);
		}
	}
}
