// Stand-in for NGUI (Tasharen's UI library for Unity): EventDelegate, a callback kept in the event lists of buttons, toggles, inputs and tweens; a prefab's delegate names its target and method.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback ();

	// A prefab's delegate: the script and the name of its method without parameters.
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	Callback mCallback;

	// A one-shot delegate is removed from its list after it runs.
	public bool oneShot = false;

	public EventDelegate () { }

	public EventDelegate (Callback call) { mCallback = call; }

	// What the callback calls: the object it belongs to and the method's name.
	public MonoBehaviour target { get { return mCallback != null ? mCallback.Target as MonoBehaviour : mTarget; } }
	public string methodName { get { return mCallback != null ? mCallback.Method.Name : mMethodName; } }
	public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	public bool Execute ()
	{
		if (mCallback == null && isValid)
			mCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), mTarget, mMethodName, false, false);
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	public override string ToString ()
	{
		if (mCallback == null) return null;
		object t = mCallback.Target;
		return (t != null ? t.GetType().ToString() : mCallback.Method.DeclaringType.ToString()) + "/" + mCallback.Method.Name;
	}

	// Runs every delegate of the list; a delegate may change the list while it runs.
	static public void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	static public bool IsValid (List<EventDelegate> list)
	{
		if (list != null)
			foreach (EventDelegate del in list)
				if (del != null && del.isValid) return true;
		return false;
	}

	static public EventDelegate Set (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	static public EventDelegate Add (List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	static public EventDelegate Add (List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			Debug.LogWarning("Attempting to add a callback to a list that's null");
			return null;
		}
		foreach (EventDelegate del in list)
			if (del != null && del.mCallback == callback) return del;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	static public void Add (List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null) return;
		foreach (EventDelegate del in list)
			if (del != null && del.mCallback == ev.mCallback) return;
		EventDelegate copy = new EventDelegate(ev.mCallback);
		copy.mTarget = ev.mTarget;
		copy.mMethodName = ev.mMethodName;
		copy.oneShot = oneShot;
		list.Add(copy);
	}

	static public bool Remove (List<EventDelegate> list, Callback callback)
	{
		if (list != null)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				EventDelegate del = list[i];
				if (del != null && del.mCallback == callback)
				{
					list.RemoveAt(i);
					return true;
				}
			}
		}
		return false;
	}
}
