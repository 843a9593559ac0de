// Stand-in for the engine (UnityEngine): renderers, meshes and mesh filters.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool instanced;

		public bool enabled { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
		}

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { SetFirst(value); instanced = false; }
		}

		// The first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!instanced && mats.Length > 0 && mats[0] != null) {
					Material copy = new Material(mats[0]);
					copy.name = mats[0].name + " (Instance)";
					SetFirst(copy);
					instanced = true;
				}
				return sharedMaterial;
			}
			set { SetFirst(value); instanced = true; }
		}

		// A new array each time, so copies of this renderer never share one.
		void SetFirst(Material m)
		{
			Material[] a = mats.Length == 0 ? new Material[1] : (Material[])mats.Clone();
			a[0] = m;
			mats = a;
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh { get; set; }
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool instanced;

		public Mesh sharedMesh { get { return shared; } set { shared = value; instanced = false; } }

		// The first read gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (!instanced) {
					shared = shared == null ? new Mesh() : shared.Copy();
					instanced = true;
				}
				return shared;
			}
			set { shared = value; instanced = true; }
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		int[] _triangles = new int[0];

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); } }
		/// <summary>
		/// Only RecalculateNormals and Copy set normals here. Unity's normals property also has a
		/// public setter.
		/// </summary>
		public Vector3[] normals { get; private set; } = new Vector3[0];
		public Bounds bounds { get; private set; }

		internal Mesh Copy()
		{
			Mesh m = new Mesh { name = name, _vertices = _vertices, _uv = _uv, _triangles = _triangles };
			m.normals = normals;
			m.bounds = bounds;
			return m;
		}

		public void Clear()
		{
			_vertices = new Vector3[0];
			_uv = new Vector2[0];
			_triangles = new int[0];
			normals = new Vector3[0];
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) {
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach (Vector3 v in _vertices)
				b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3) {
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				Vector3 f = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				n[a] += f;
				n[b] += f;
				n[c] += f;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			normals = n;
		}

		// Reorders data for the graphics card in the engine; the mesh itself stays the same.
		public void Optimize() { }

		/// <summary>
		/// Only positions, uv and triangles are merged, and normals keep their old value. Unity
		/// also carries over the source meshes' normals.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance ci in combine) {
				if (ci.mesh == null)
					continue;
				int start = v.Count;
				foreach (Vector3 p in ci.mesh._vertices)
					v.Add(ci.transform.MultiplyPoint(p));
				uvs.AddRange(ci.mesh._uv.Length == ci.mesh._vertices.Length ? ci.mesh._uv : new Vector2[ci.mesh._vertices.Length]);
				foreach (int i in ci.mesh._triangles)
					t.Add(start + i);
			}
			_vertices = v.ToArray();
			_uv = uvs.ToArray();
			_triangles = t.ToArray();
			RecalculateBounds();
		}
	}
}
