// Stand-in for NGUI (Tasharen's UI library for Unity): UIRect, the base of widgets and panels: alpha, corners, parent, root and anchors.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// One side of the rectangle, placed at a fraction of the target's side plus a pixel offset.
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint () { }
		public AnchorPoint (float relative) { this.relative = relative; }

		// The target's sides (left, top, right, bottom) in relativeTo's local space; null when the target has no rectangle.
		public Vector3[] GetSides (Transform relativeTo)
		{
			UIRect rect = target != null ? target.GetComponent<UIRect>() : null;
			return rect != null ? rect.GetSides(relativeTo) : null;
		}

		public Vector3 GetLocalPos (Transform relativeTo)
		{
			return relativeTo != null ? relativeTo.InverseTransformPoint(target.position) : target.position;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	[System.NonSerialized] protected bool mChanged = true;
	[System.NonSerialized] protected bool mStarted = false;

	Transform mTrans;
	GameObject mGo;

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	// The first rectangle above this one.
	public UIRect parent { get { return NGUITools.FindInParents<UIRect>(cachedTransform.parent); } }

	public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(cachedTransform); } }

	public bool isAnchored
	{
		get { return (leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target); }
	}

	public abstract float alpha { get; set; }

	// Alpha times the alphas of the rectangles above.
	public virtual float finalAlpha
	{
		get
		{
			UIRect p = parent;
			return (p != null ? p.finalAlpha : 1f) * alpha;
		}
	}

	public abstract Vector3[] localCorners { get; }
	// The local corners taken into world space.
	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
			return c;
		}
	}

	// Centres of the left, top, right and bottom sides in relativeTo's local space.
	public virtual Vector3[] GetSides (Transform relativeTo)
	{
		Vector3[] c = worldCorners;
		Vector3[] sides = new Vector3[4];
		sides[0] = Vector3.Lerp(c[0], c[1], 0.5f);
		sides[1] = Vector3.Lerp(c[1], c[2], 0.5f);
		sides[2] = Vector3.Lerp(c[2], c[3], 0.5f);
		sides[3] = Vector3.Lerp(c[3], c[0], 0.5f);
		if (relativeTo != null)
			for (int i = 0; i < 4; ++i) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		return sides;
	}

	public void UpdateAnchors () { if (isAnchored) OnAnchor(); }

	public virtual void MarkAsChanged () { mChanged = true; }

	protected virtual void OnAnchor () { }

	protected virtual void Awake ()
	{
		mStarted = false;
		mGo = gameObject;
		mTrans = transform;
	}

	protected virtual void OnEnable () { if (mStarted) OnInit(); }

	protected virtual void OnDisable () { }

	protected void Start ()
	{
		mStarted = true;
		OnInit();
		OnStart();
	}

	public void Update ()
	{
		if (!mStarted) return;
		UpdateAnchors();
		OnUpdate();
	}

	protected virtual void OnInit () { mChanged = true; }

	protected virtual void OnStart () { }

	protected virtual void OnUpdate () { }
}
