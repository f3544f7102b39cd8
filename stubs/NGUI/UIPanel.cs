// Stand-in for NGUI (Tasharen's UI library for Unity): UIPanel, which gathers the widgets below it, orders them by depth and clips them to its region.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	static public List<UIPanel> list = new List<UIPanel>();

	[System.NonSerialized] public List<UIWidget> widgets = new List<UIWidget>();

	[HideInInspector][SerializeField] float mAlpha = 1f;
	[HideInInspector][SerializeField] int mDepth = 0;
	[HideInInspector][SerializeField] int mSortingOrder = 0;
	// Clip region: x, y of the centre, width, height; the panel clips once it is given one.
	[HideInInspector][SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[HideInInspector][SerializeField] Vector2 mClipOffset = Vector2.zero;
	[HideInInspector][SerializeField] bool mClipping = false;

	Vector3[] mCorners = new Vector3[4];

	public override float alpha
	{
		get { return mAlpha; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mAlpha != val)
			{
				mAlpha = val;
				foreach (UIWidget w in widgets) w.MarkAsChanged();
			}
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth == value) return;
			mDepth = value;
			list.Sort((a, b) => a.mDepth.CompareTo(b.mDepth));
		}
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public bool hasClipping { get { return mClipping; } }

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set
		{
			if (mClipRange == value) return;
			mClipRange = value;
			mClipping = true;
			foreach (UIWidget w in widgets) w.MarkAsChanged();
		}
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	// Size of the visible area: the clip region, else the screen in the root's units.
	public Vector2 GetViewSize ()
	{
		if (mClipping) return new Vector2(mClipRange.z, mClipRange.w);
		Vector2 size = NGUITools.screenSize;
		UIRoot rt = root;
		if (rt != null) size *= rt.GetPixelSizeAdjustment(Mathf.RoundToInt(size.y));
		return size;
	}

	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (mClipping) return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
			return new Vector4(0f, 0f, size.x, size.y);
		}
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - 0.5f * cr.z;
			float y0 = cr.y - 0.5f * cr.w;
			float x1 = x0 + cr.z;
			float y1 = y0 + cr.w;
			mCorners[0] = new Vector3(x0, y0);
			mCorners[1] = new Vector3(x0, y1);
			mCorners[2] = new Vector3(x1, y1);
			mCorners[3] = new Vector3(x1, y0);
			return mCorners;
		}
	}

	protected override void OnEnable ()
	{
		base.OnEnable();
		if (!list.Contains(this))
		{
			list.Add(this);
			list.Sort((a, b) => a.mDepth.CompareTo(b.mDepth));
		}
	}

	protected override void OnDisable ()
	{
		list.Remove(this);
		base.OnDisable();
	}

	// Builds the geometry of the widgets that changed, as before drawing.
	void LateUpdate ()
	{
		for (int i = 0; i < widgets.Count; ++i)
			if (widgets[i] != null) widgets[i].UpdateGeometry();
	}
}
