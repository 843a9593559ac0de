/*
 * Turns a particle renderer's mesh to face the camera. Awake clones the renderer's mesh, assigns
 * the clone back to the renderer and saves its original vertices. Before each render, every saved
 * vertex is rotated into the camera's orientation. The object's own rotation is then undone, and
 * the result is written into the clone.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour
{
	private Mesh mesh;
	private Vector3[] vertices;
	private Vector3[] rvertices;
	
	void Awake ()
	{
		mesh = (Mesh)GameObject.Instantiate( GetComponent<ParticleSystemRenderer>().mesh );
		GetComponent<ParticleSystemRenderer>().mesh = mesh;
		vertices = new Vector3[mesh.vertices.Length];
		for(int n = 0; n < vertices.Length; n++)
			vertices[n] = mesh.vertices[n];
		rvertices = new Vector3[vertices.Length];
	}

	void OnWillRenderObject ()
	{
		// Skips the update when no camera is rendering or when no mesh was set up.
		if(mesh == null || Camera.current == null)
			return;
		Quaternion rotation = Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
		Quaternion invrot = Quaternion.Inverse(transform.rotation);
		for(int n = 0; n < rvertices.Length; n++)
		{
			rvertices[n] = rotation * vertices[n];
			// Applying the inverse of transform.rotation after the camera rotation cancels the
			// object's own rotation out of the result.
			rvertices[n] = invrot * rvertices[n];
		}
		mesh.vertices = rvertices;
	}
}
