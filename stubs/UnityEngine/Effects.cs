// Stand-in for the engine (UnityEngine): ParticleSystem, Light, TextMesh and Rigidbody (plain state).
namespace UnityEngine
{
	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { Set(true); }
		public void Stop() { Set(false); }

		// Like the engine, a system plays and stops together with its child systems.
		void Set(bool on)
		{
			isPlaying = on;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
				p.isPlaying = on;
		}

		public bool IsAlive(bool withChildren)
		{
			if (isPlaying)
				return true;
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
					if (p != this && p.isPlaying)
						return true;
			return false;
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }
	}
}
