/*
 * Moves an object along three independently curved axes as a UITweener. Each update samples the x,
 * y and z curve infos with the tween factor and writes the resulting vector through the value
 * property. That property sets the transform position directly, or moves an anchored UIRect in
 * local space by an offset. The static Begin overloads obtain the component via UITweener.Begin. A
 * duration of zero or less applies the end value at once.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Position")]
public class TweenPositionExtend : UITweener {
	public ValueCurveInfo xCurveInfo = new ValueCurveInfo(0f, 0f,Ease.Type.Linear);
	public ValueCurveInfo yCurveInfo = new ValueCurveInfo(0f, 0f,Ease.Type.Linear);
	public ValueCurveInfo zCurveInfo = new ValueCurveInfo(0f, 0f,Ease.Type.Linear);

	[HideInInspector]
	public bool worldSpace = false;

	Transform mTrans;
	UIRect mRect;

	/// <summary>
	/// Cached version of 'transform'.
	/// </summary>

	public Transform cachedTransform {
		get {
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	/// <summary>
	/// Tween's current value.
	/// </summary>
	[System.Obsolete("Use 'value' instead")]
	public Vector3 position { get { return this.value; } set { this.value = value; } }

	public Vector3 value {
		get {
			return worldSpace ? cachedTransform.position : cachedTransform.localPosition; }
		set {
			if (mRect == null || !mRect.isAnchored || worldSpace) {
				if (worldSpace) {
					cachedTransform.position = value;
				} else {
					cachedTransform.localPosition = value;
				}
			} else {
				// Turns the target into an offset from the current local position, e.g. target
				// (15,5,0) from (10,0,0) gives (5,5), and MoveRect gets only x and y, so z is
				// dropped.
				value -= cachedTransform.localPosition;
				NGUIMath.MoveRect(mRect, value.x, value.y);
			}
		}
	}

	/// <summary>
	/// A null mRect makes the value setter take the plain transform path.
	/// </summary>
	void Awake () { mRect = GetComponent<UIRect>(); }

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) {
		var x = xCurveInfo.Sample (factor);
		var y = yCurveInfo.Sample (factor);
		var z = zCurveInfo.Sample (factor);
		this.value = new Vector3 (x, y, z);
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenPositionExtend Begin (GameObject go, float duration, bool worldSpace = false) {
		TweenPositionExtend comp = UITweener.Begin<TweenPositionExtend>(go, duration);
		comp.worldSpace = worldSpace;

		// Samples factor 1 and disables the tween so it doesn't keep running.
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	static public TweenPositionExtend Begin (GameObject go, float duration, ValueCurveInfo xValue,ValueCurveInfo yValue,ValueCurveInfo zValue,bool worldSpace = false) {
		TweenPositionExtend comp = UITweener.Begin<TweenPositionExtend>(go, duration);
		comp.worldSpace = worldSpace;
		comp.xCurveInfo = xValue;
		comp.yCurveInfo = yValue;
		comp.zCurveInfo = zValue;

		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
