// Stand-in for the HOTween plug-in (Holoville.HOTween): tweens a target's properties by name over frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutQuad, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInOutQuart }

	public enum LoopType { Restart, Yoyo }

	public enum CallbackType { OnComplete }

	public interface IHOTweenComponent { }

	public class TweenEvent
	{
		public readonly object[] parms;

		internal TweenEvent(object[] parms) { this.parms = parms; }
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal float delay;
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.RemoveAll(p => p.Key == p_propName);
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		public TweenParms NewProp(string p_propName, object p_endVal)
		{
			props.Clear();
			return Prop(p_propName, p_endVal);
		}

		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }

		public TweenParms Ease(EaseType p_easeType) { easeType = p_easeType; return this; }

		public TweenParms Loops(int p_loops, LoopType p_loopType) { loops = p_loops; loopType = p_loopType; return this; }

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onCompleteWParms = p_function;
			onCompleteParms = p_funcParms;
			return this;
		}
	}

	public class Tweener : ABSTweenComponent
	{
		class Prop { public MemberInfo member; public Type type; public object start, end; }

		readonly object target;
		readonly float _duration;
		readonly EaseType easeType;
		readonly List<Prop> props = new List<Prop>();

		internal Tweener(object target, float duration, TweenParms p)
		{
			this.target = target;
			_duration = duration;
			easeType = p.easeType;
			delay = p.delay;
			loops = p.loops;
			loopType = p.loopType;
			onComplete = p.onComplete;
			onCompleteWParms = p.onCompleteWParms;
			onCompleteParms = p.onCompleteParms;
			foreach (KeyValuePair<string, object> kv in p.props)
			{
				const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
				MemberInfo m = (MemberInfo)target.GetType().GetProperty(kv.Key, flags) ?? target.GetType().GetField(kv.Key, flags);
				if (m == null)
				{
					Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property " + kv.Key);
					continue;
				}
				Type type = m is PropertyInfo ? ((PropertyInfo)m).PropertyType : ((FieldInfo)m).FieldType;
				object end = kv.Value is IConvertible && type.IsPrimitive ? Convert.ChangeType(kv.Value, type) : kv.Value;
				props.Add(new Prop { member = m, type = type, end = end });
			}
		}

		internal override float duration { get { return _duration; } }

		internal override bool Targets(object t) { return ReferenceEquals(t, target); }

		internal override bool TargetGone()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}

		internal override void Apply(float t)
		{
			float k = Ease(easeType, _duration > 0f ? t / _duration : 1f);
			foreach (Prop p in props)
			{
				PropertyInfo pi = p.member as PropertyInfo;
				if (p.start == null)
					p.start = pi != null ? pi.GetValue(target) : ((FieldInfo)p.member).GetValue(target);
				object v = Lerp(p.type, p.start, p.end, k);
				if (pi != null) pi.SetValue(target, v);
				else ((FieldInfo)p.member).SetValue(target, v);
			}
		}

		/// <summary>
		/// Only float, double, int and structs are interpolated here, and in a struct only the
		/// float fields move while the rest keep their start value, whereas HOTween's plug-ins also
		/// tween strings and other types.
		/// </summary>
		static object Lerp(Type type, object a, object b, float k)
		{
			if (type == typeof(float)) return (float)a + ((float)b - (float)a) * k;
			if (type == typeof(double)) return (double)a + ((double)b - (double)a) * k;
			if (type == typeof(int)) return (int)Math.Round((int)a + ((int)b - (int)a) * k);
			object r = Activator.CreateInstance(type);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				if (f.FieldType == typeof(float))
					f.SetValue(r, (float)f.GetValue(a) + ((float)f.GetValue(b) - (float)f.GetValue(a)) * k);
				else
					f.SetValue(r, f.GetValue(a));
			}
			return r;
		}

		static float Ease(EaseType e, float t)
		{
			switch (e)
			{
			case EaseType.Linear: return t;
			case EaseType.EaseInQuint: return t * t * t * t * t;
			case EaseType.EaseOutQuint: t -= 1f; return t * t * t * t * t + 1f;
			case EaseType.EaseInOutQuint:
				if (t < 0.5f) return 16f * t * t * t * t * t;
				t -= 1f; return 1f + 16f * t * t * t * t * t;
			case EaseType.EaseInOutQuart:
				if (t < 0.5f) return 8f * t * t * t * t;
				t -= 1f; return 1f - 8f * t * t * t * t;
			default: return -t * (t - 2f);
			}
		}
	}

	public class Sequence : ABSTweenComponent
	{
		readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();
		float _duration;

		// Sequences start paused, like HOTween's.
		public Sequence()
		{
			paused = true;
			HOTween.Add(this);
		}

		public float Append(IHOTweenComponent p_twMember)
		{
			ABSTweenComponent c = (ABSTweenComponent)p_twMember;
			HOTween.tweens.Remove(c);
			items.Add(new KeyValuePair<float, ABSTweenComponent>(_duration, c));
			_duration += c.duration;
			return _duration;
		}

		public float AppendInterval(float p_duration)
		{
			_duration += p_duration;
			return _duration;
		}

		internal override float duration { get { return _duration; } }

		internal override bool Targets(object t) { return false; }

		internal override bool TargetGone() { return false; }

		internal override void Apply(float t)
		{
			foreach (KeyValuePair<float, ABSTweenComponent> it in items)
			{
				if (t < it.Key || it.Value.done) continue;
				if (t - it.Key >= it.Value.duration) it.Value.Finish();
				else it.Value.Apply(t - it.Key);
			}
		}
	}

	public class HOTween
	{
		internal static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
		static Runner runner;

		class Runner : MonoBehaviour
		{
			void Update() { Step(Time.deltaTime); }
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener t = new Tweener(p_target, p_duration, p_parms);
			Add(t);
			return t;
		}

		public static int Kill(object p_target)
		{
			return tweens.RemoveAll(t => t.Targets(p_target));
		}

		public static int Complete(object p_target)
		{
			List<ABSTweenComponent> found = tweens.FindAll(t => t.Targets(p_target));
			foreach (ABSTweenComponent t in found)
			{
				tweens.Remove(t);
				t.Finish();
			}
			return found.Count;
		}

		internal static void Add(ABSTweenComponent t)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			tweens.Add(t);
		}

		static void Step(float dt)
		{
			foreach (ABSTweenComponent t in tweens.ToArray())
			{
				if (!tweens.Contains(t)) continue;
				if (t.TargetGone() || t.Step(dt)) tweens.Remove(t);
			}
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}

	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal float delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool paused, done;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		internal abstract float duration { get; }
		internal abstract bool Targets(object target);
		internal abstract bool TargetGone();
		internal abstract void Apply(float t);

		public void Play() { paused = false; }

		public void PlayForward() { paused = false; }

		public void ApplyCallback(CallbackType p_callbackType, TweenDelegate.TweenCallback p_callback) { onComplete = p_callback; }

		// Advances the clock; true once the last loop has ended (loops < 0: forever).
		internal bool Step(float dt)
		{
			if (paused) return false;
			elapsed += dt;
			float t = elapsed - delay;
			if (t < 0f) return false;
			if (loops >= 0 && t >= duration * loops)
			{
				Finish();
				return true;
			}
			int loop = duration > 0f ? (int)(t / duration) : 0;
			float lt = t - loop * duration;
			Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - lt : lt);
			return false;
		}

		internal void Finish()
		{
			Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : duration);
			done = true;
			if (onComplete != null) onComplete();
			if (onCompleteWParms != null) onCompleteWParms(new TweenEvent(onCompleteParms));
		}
	}
}
