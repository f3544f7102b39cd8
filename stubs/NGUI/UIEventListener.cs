// Stand-in for NGUI (Tasharen's UI library for Unity): UIEventListener, delegates that receive the events UICamera sends to a GameObject.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);
	public delegate void BoolDelegate (GameObject go, bool state);
	public delegate void VectorDelegate (GameObject go, Vector2 delta);

	public object parameter;

	public VoidDelegate onClick;
	public VoidDelegate onDragStart;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	// A collider that is switched off cannot be hit; an object without one takes the events the host sends.
	bool isColliderEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
	}

	void OnClick () { if (isColliderEnabled && onClick != null) onClick(gameObject); }
	void OnPress (bool isPressed) { if (isColliderEnabled && onPress != null) onPress(gameObject, isPressed); }
	void OnDragStart () { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag (Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	static public UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
