/*
 * Maps each event type string to an ordered list of listeners. dispatchEvent calls the listeners
 * for the event's type in the order they were added and passes the same event object to each one.
 */
using System.Collections.Generic;

public class EventDispatcher
{
	public EventDispatcher()
	{
		this._listeners = new Dictionary<string, List<EventDispatcherDelegate>>();
	}

	public void addEventListener(string type, EventDispatcherDelegate listener)
	{
		if (!this._listeners.ContainsKey(type))
		{
			this._listeners[type] = new List<EventDispatcherDelegate>();
		}
		// A listener already in this type's list is not added a second time, so repeated adds
		// still give one call per dispatch.
		if (!this._listeners[type].Contains(listener))
		{
			this._listeners[type].Add(listener);
		}
	}

	public void removeEventListener(string type, EventDispatcherDelegate listener)
	{
		if (this._listeners.ContainsKey(type))
		{
			this._listeners[type].Remove(listener);
		}
	}

	public void dispatchEvent(SimpleEvent e)
	{
		if (this._listeners.ContainsKey(e.type))
		{
			// Count is read again on every pass, so a listener added for this type during dispatch
			// is also called in the same pass.
			for (int i = 0; i < this._listeners[e.type].Count; i++)
			{
				EventDispatcherDelegate eventDispatcherDelegate = this._listeners[e.type][i];
				eventDispatcherDelegate(e);
			}
		}
	}

	public void clear()
	{
		this._listeners.Clear();
	}

	private Dictionary<string, List<EventDispatcherDelegate>> _listeners;
}
