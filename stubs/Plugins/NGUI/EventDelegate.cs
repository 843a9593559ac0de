// Stand-in for the NGUI UI plug-in: EventDelegate (callbacks kept in lists and run by the widgets).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;
	Callback mCall;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCall = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	// Runs the callback, or the target's method of that name (any visibility, no arguments).
	public bool Execute()
	{
		if (mCall != null) {
			MonoBehaviour owner = mCall.Target as MonoBehaviour;
			if ((object)owner != null && owner == null) return false;
			mCall();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (System.Type t = target.GetType(); t != null; t = t.BaseType) {
			MethodInfo m = t.GetMethod(methodName, flags, null, System.Type.EmptyTypes, null);
			if (m != null) { m.Invoke(target, null); return true; }
		}
		return false;
	}

	bool Same(EventDelegate d)
	{
		return mCall != null ? mCall == d.mCall : d.mCall == null && target == d.target && methodName == d.methodName;
	}

	// Runs every delegate of the list; one-shot ones are removed after their call.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ) {
			EventDelegate d = list[i];
			if (d != null) {
				d.Execute();
				if (i >= list.Count) break;
				if (list[i] != d) continue;
				if (d.oneShot) { list.RemoveAt(i); continue; }
			}
			i++;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback call) { return Add(list, new EventDelegate(call)); }

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
	{
		foreach (EventDelegate d in list)
			if (d != null && d.Same(ev)) return d;
		list.Add(ev);
		return ev;
	}
}
