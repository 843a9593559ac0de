// Stand-in for the engine (UnityEngine): Matrix4x4.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		[System.Runtime.CompilerServices.InlineArray(16)]
		struct Cells { float e; }

		// Column-major like the engine: index = row + column * 4.
		Cells m;

		public float this[int i]
		{
			get { return m[i]; }
			set { m[i] = value; }
		}
		public float this[int row, int col]
		{
			get { return this[row + col * 4]; }
			set { this[row + col * 4] = value; }
		}

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 r = new Matrix4x4();
			Vector3[] axes = { q * Vector3.right * s.x, q * Vector3.up * s.y, q * Vector3.forward * s.z, pos };
			for (int c = 0; c < 4; c++) {
				r[0, c] = axes[c].x;
				r[1, c] = axes[c].y;
				r[2, c] = axes[c].z;
			}
			r[3, 3] = 1f;
			return r;
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			Vector3 p = MultiplyVector(v) + new Vector3(this[0, 3], this[1, 3], this[2, 3]);
			float w = this[3, 0] * v.x + this[3, 1] * v.y + this[3, 2] * v.z + this[3, 3];
			// With w zero the point comes back undivided here; Unity divides by w anyway.
			return w != 0f && w != 1f ? p / w : p;
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z,
				this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z,
				this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++) {
					float s = 0f;
					for (int k = 0; k < 4; k++)
						s += a[i, k] * b[k, j];
					r[i, j] = s;
				}
			return r;
		}

		public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
		{
			// Cells are compared exactly here, where Unity compares columns with its approximate
			// Vector4 equality.
			for (int i = 0; i < 16; i++)
				if (a[i] != b[i])
					return false;
			return true;
		}
		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }

		public override bool Equals(object o) { return o is Matrix4x4 && this == (Matrix4x4)o; }
		public override int GetHashCode() { return this[0].GetHashCode() ^ this[5].GetHashCode() ^ this[10].GetHashCode() ^ this[12].GetHashCode(); }
	}
}
