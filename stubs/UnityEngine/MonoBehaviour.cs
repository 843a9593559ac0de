// Stand-in for the engine (UnityEngine): MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awake, _onEnabled, _started;

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object r = PlayerLoop.Call(this, methodName, value, true);
			// A name without a coroutine gives null silently; Unity logs that the coroutine
			// couldn't be started.
			return r is IEnumerator e ? PlayerLoop.StartCoroutine(this, e) : null;
		}

		public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, c => c._routine == routine); }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate, frame = Time.frameCount });
		}

		public void CancelInvoke() { PlayerLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
	}
}
