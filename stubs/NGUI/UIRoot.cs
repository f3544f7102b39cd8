// Stand-in for NGUI (Tasharen's UI library for Unity): UIRoot, the top of a UI, scaled so that its units stay pixels of the chosen height.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	static public List<UIRoot> list = new List<UIRoot>();

	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;

	// Height of the screen in the root's units.
	public int activeHeight
	{
		get
		{
			Vector2 screen = NGUITools.screenSize;
			float aspect = screen.x / screen.y;
			if (scalingStyle == Scaling.Flexible)
				return Mathf.Clamp(Mathf.RoundToInt(screen.y), minimumHeight, maximumHeight);
			if (fitHeight && !fitWidth) return manualHeight;
			float initialAspect = (float)manualWidth / manualHeight;
			if (fitWidth && !fitHeight) return Mathf.RoundToInt(manualWidth / aspect);
			if (fitWidth) return (initialAspect > aspect) ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
			return (initialAspect < aspect) ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
		}
	}

	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Mathf.RoundToInt(NGUITools.screenSize.y)); } }

	public float GetPixelSizeAdjustment (int height)
	{
		height = Mathf.Max(2, height);
		if (scalingStyle != Scaling.Flexible) return (float)activeHeight / height;
		if (height < minimumHeight) return (float)minimumHeight / height;
		if (height > maximumHeight) return (float)maximumHeight / height;
		return 1f;
	}

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }

	void Start () { UpdateScale(); }
	void Update () { UpdateScale(); }

	// Two world units, the view of the UI camera, make the active height.
	public void UpdateScale ()
	{
		float h = activeHeight;
		if (h <= 0f) return;
		float size = 2f / h;
		Vector3 ls = transform.localScale;
		if (Mathf.Abs(ls.x - size) > float.Epsilon || Mathf.Abs(ls.y - size) > float.Epsilon || Mathf.Abs(ls.z - size) > float.Epsilon)
			transform.localScale = new Vector3(size, size, size);
	}

	// Sends the message to every object of every root.
	static public void Broadcast (string funcName)
	{
		foreach (UIRoot root in list.ToArray())
			if (root != null) root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}
}
