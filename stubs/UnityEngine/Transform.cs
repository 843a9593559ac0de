// Stand-in for the engine (UnityEngine): Transform (hierarchy, local and world placement).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		Vector3 _pos, _scale = Vector3.one;
		Quaternion _rot = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get { return _pos; } set { _pos = value; } }
		public Quaternion localRotation { get { return _rot; } set { _rot = value; } }
		public Vector3 localScale { get { return _scale; } set { _scale = value; } }

		public Vector3 position
		{
			get { return (object)_parent == null ? _pos : _parent.TransformPoint(_pos); }
			set { _pos = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)_parent == null ? _rot : _parent.rotation * _rot; }
			set { _rot = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return (object)_parent == null ? _scale : Vector3.Scale(_parent.lossyScale, _scale); } }

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return _rot.eulerAngles; } set { _rot = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(_pos, _rot, _scale);
				return (object)_parent == null ? m : _parent.localToWorldMatrix * m;
			}
		}

		public Transform root { get { Transform t = this; while ((object)t._parent != null) t = t._parent; return t; } }

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == _parent) return;
			for (Transform t = p; (object)t != null; t = t._parent) if (t == this) return;
			bool was = _go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			_parent?._children.Remove(this);
			_parent = p;
			p?._children.Add(this);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				_scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (was != _go.activeInHierarchy) PlayerLoop.Activate(_go, !was);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }

		/// <summary>
		/// Unlike Unity's Transform.Find, which only looks up existing children and gives null when
		/// a segment is missing, this one creates each missing segment as a new blank child when
		/// the current object is blank; only under an object that is not blank does a miss give
		/// null.
		/// </summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform found = null;
				foreach (Transform c in t._children) if (c.name == part) { found = c; break; }
				if ((object)found == null && t._go._blank) {
					// a placeholder stands in for a prefab, which has the children asked of it
					found = new GameObject(part) { _blank = true, _depth = t._go._depth + 1 }.transform;
					found.SetParent(t, false);
				}
				if ((object)found == null) return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = _pos + _rot * Vector3.Scale(_scale, p);
			return (object)_parent == null ? v : _parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(_rot) * (((object)_parent == null ? p : _parent.InverseTransformPoint(p)) - _pos);
			return new Vector3(Div(v.x, _scale.x), Div(v.y, _scale.y), Div(v.z, _scale.z));
		}

		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : rotation * t; }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) _rot = _rot * q;
			else rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
	}
}
