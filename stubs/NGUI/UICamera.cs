// Stand-in for NGUI (Tasharen's UI library for Unity): UICamera, which turns touches into events (OnPress, OnClick, OnDrag...) sent to the touched GameObject.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public class MouseOrTouch
	{
		public Vector2 delta;
		public GameObject current;
		public GameObject pressed;
	}

	public delegate void OnScreenResize ();
	public delegate void VoidDelegate (GameObject go);

	static public BetterList<UICamera> list = new BetterList<UICamera>();

	static public OnScreenResize onScreenResize;
	static public VoidDelegate onClick;

	static public ControlScheme currentScheme = ControlScheme.Touch;
	static public Camera currentCamera;
	static public MouseOrTouch currentTouch;
	static public int currentTouchID = -100;
	static public GameObject hoveredObject;

	static int sWidth, sHeight;

	// Set while the scene is interrupted: the camera then lets no touch through.
	public bool filterEvent = false;

	Camera mCam;

	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	static public Camera mainCamera { get { return list.size > 0 ? list[0].cachedCamera : null; } }

	void OnEnable () { list.Add(this); }

	void OnDisable () { list.Remove(this); }

	void Update ()
	{
		if (list.size == 0 || list[0] != this) return;
		Vector2 size = NGUITools.screenSize;
		int w = (int)size.x, h = (int)size.y;
		if (w != sWidth || h != sHeight)
		{
			bool first = sWidth == 0 && sHeight == 0;
			sWidth = w;
			sHeight = h;
			if (first) return;
			UIRoot.Broadcast("UpdateAnchors");
			if (onScreenResize != null) onScreenResize();
		}
	}

	// Sends an event to the object's scripts, as NGUI does for every touch event.
	static public void Notify (GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// A finger's tap on the object: it is pressed, released and clicked, as the touch would do over it.
	static public void Click (GameObject go)
	{
		if (!NGUITools.GetActive(go)) return;
		for (int i = 0; i < list.size; ++i) if (list[i].filterEvent) return;

		currentScheme = ControlScheme.Touch;
		currentCamera = mainCamera;
		currentTouchID = 0;
		currentTouch = new MouseOrTouch();
		currentTouch.current = go;
		currentTouch.pressed = go;
		hoveredObject = go;

		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		if (onClick != null) onClick(go);
		Notify(go, "OnClick", null);

		currentTouch = null;
		currentTouchID = -100;
	}
}
