/*
 * On Awake, each Euler angle is drawn between min and max. By default only yaw varies, over 0 to
 * 360.
 */
using UnityEngine;

public class WFX_Demo_RandomDir : MonoBehaviour {
	public Vector3 min = new Vector3(0f,0f,0f);
	public Vector3 max = new Vector3(0f,360f,0f);
	void Awake () {
		transform.eulerAngles = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
	}
}
