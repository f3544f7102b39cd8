// Stand-in for NGUI (Tasharen's UI library for Unity): UIWidget, a rectangle with colour, depth, size and pivot that its panel would draw.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[HideInInspector][SerializeField] protected Color mColor = Color.white;
	[HideInInspector][SerializeField] protected Pivot mPivot = Pivot.Center;
	[HideInInspector][SerializeField] protected int mWidth = 100;
	[HideInInspector][SerializeField] protected int mHeight = 100;
	[HideInInspector][SerializeField] protected int mDepth = 0;

	// Kept in view by the panel even when outside its clip region.
	public bool alwaysVisiable = false;

	[System.NonSerialized] public UIPanel panel;

	protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
	protected Vector3[] mCorners = new Vector3[4];
	bool mGrey;

	// The geometry OnFill produced last.
	[System.NonSerialized] public BetterList<Vector3> verts = new BetterList<Vector3>();
	[System.NonSerialized] public BetterList<Vector2> uvs = new BetterList<Vector2>();
	[System.NonSerialized] public BetterList<Color32> cols = new BetterList<Color32>();

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } }
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	protected void SetDimensions (int w, int h)
	{
		w = Mathf.Max(w, minWidth);
		h = Mathf.Max(h, minHeight);
		if (mWidth != w || mHeight != h)
		{
			mWidth = w;
			mHeight = h;
			MarkAsChanged();
		}
	}

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	// Changing the pivot keeps the rectangle where it is and moves the transform.
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector2 before = pivotOffset;
			mPivot = value;
			Vector2 after = pivotOffset;
			Transform t = cachedTransform;
			Vector3 pos = t.localPosition;
			Vector3 s = t.localScale;
			pos.x = Mathf.Round(pos.x + (after.x - before.x) * mWidth * s.x);
			pos.y = Mathf.Round(pos.y + (after.y - before.y) * mHeight * s.y);
			t.localPosition = pos;
			MarkAsChanged();
		}
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }

	// Part of the rectangle that is drawn (x0, y0, x1, y1 as 0-1 fractions).
	public Vector4 drawRegion
	{
		get { return mDrawRegion; }
		set { if (mDrawRegion != value) { mDrawRegion = value; MarkAsChanged(); } }
	}

	public virtual Material material
	{
		get { return null; }
		set { throw new System.NotImplementedException(GetType() + " has no material setter"); }
	}

	public virtual Texture mainTexture
	{
		get { Material mat = material; return mat != null ? mat.mainTexture : null; }
		set { throw new System.NotImplementedException(GetType() + " has no mainTexture setter"); }
	}

	public bool isGrey { get { return mGrey; } }

	// Shown in grey (e.g. a locked item).
	public void SetGrey (bool grey)
	{
		if (mGrey != grey) { mGrey = grey; MarkAsChanged(); }
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			mCorners[0] = new Vector3(x0, y0);
			mCorners[1] = new Vector3(x0, y1);
			mCorners[2] = new Vector3(x1, y1);
			mCorners[3] = new Vector3(x1, y0);
			return mCorners;
		}
	}

	// x0, y0, x1, y1 of the drawn part in local space.
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector4(
				mDrawRegion.x == 0f ? x0 : Mathf.Lerp(x0, x1, mDrawRegion.x),
				mDrawRegion.y == 0f ? y0 : Mathf.Lerp(y0, y1, mDrawRegion.y),
				mDrawRegion.z == 1f ? x1 : Mathf.Lerp(x0, x1, mDrawRegion.z),
				mDrawRegion.w == 1f ? y1 : Mathf.Lerp(y0, y1, mDrawRegion.w));
		}
	}

	public void RemoveFromPanel ()
	{
		if (panel != null)
		{
			panel.widgets.Remove(this);
			panel = null;
		}
	}

	protected override void OnInit ()
	{
		base.OnInit();
		RemoveFromPanel();
		panel = NGUITools.FindInParents<UIPanel>(cachedTransform);
		if (panel != null) panel.widgets.Add(this);
	}

	protected override void OnDisable ()
	{
		RemoveFromPanel();
		base.OnDisable();
	}

	// Places the sides on the anchor targets.
	protected override void OnAnchor ()
	{
		Transform trans = cachedTransform;
		Transform parent = trans.parent;
		Vector3 pos = trans.localPosition;
		Vector2 pvt = pivotOffset;
		float lt = Side(leftAnchor, parent, true, pos.x - pvt.x * mWidth);
		float rt = Side(rightAnchor, parent, true, pos.x - pvt.x * mWidth + mWidth);
		float bt = Side(bottomAnchor, parent, false, pos.y - pvt.y * mHeight);
		float tt = Side(topAnchor, parent, false, pos.y - pvt.y * mHeight + mHeight);
		Vector3 newPos = new Vector3(Mathf.Lerp(lt, rt, pvt.x), Mathf.Lerp(bt, tt, pvt.y), pos.z);
		newPos.x = Mathf.Round(newPos.x);
		newPos.y = Mathf.Round(newPos.y);
		if ((pos - newPos).sqrMagnitude > 0.001f) trans.localPosition = newPos;
		SetDimensions(Mathf.FloorToInt(rt - lt + 0.5f), Mathf.FloorToInt(tt - bt + 0.5f));
	}

	static float Side (AnchorPoint ap, Transform parent, bool horizontal, float current)
	{
		if (!ap.target) return current;
		Vector3[] sides = ap.GetSides(parent);
		if (sides != null)
			return (horizontal ? Mathf.Lerp(sides[0].x, sides[2].x, ap.relative) : Mathf.Lerp(sides[3].y, sides[1].y, ap.relative)) + ap.absolute;
		Vector3 lp = ap.GetLocalPos(parent);
		return (horizontal ? lp.x : lp.y) + ap.absolute;
	}

	// Snaps the position to whole pixels and the scale to one.
	public virtual void MakePixelPerfect ()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		t.localPosition = pos;
		Vector3 ls = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}

	// Rebuilds the geometry of a changed, visible widget that has something to draw, as the panel does before drawing.
	public bool UpdateGeometry ()
	{
		// The filled geometry stays in the widget's own local space and no frame number is taken,
		// unlike NGUI, whose UpdateGeometry takes a frame and also transforms the vertices into
		// the panel's space.
		if (!mChanged) return false;
		mChanged = false;
		verts.Clear();
		uvs.Clear();
		cols.Clear();
		if (finalAlpha > 0.001f && (material != null || mainTexture != null)) OnFill(verts, uvs, cols);
		return true;
	}

	public virtual void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
}
