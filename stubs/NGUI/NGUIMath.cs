// Stand-in for NGUI (Tasharen's UI library for Unity): NGUIMath, the calculations of pivots, widget bounds, texture coordinates and springs.
using UnityEngine;

static public class NGUIMath
{
	static public Vector2 GetPivotOffset (UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	// Pixel rectangle to 0-1 texture coordinates (origin bottom-left).
	static public Rect ConvertToTexCoords (Rect rect, int width, int height)
	{
		Rect final = rect;
		if (width != 0f && height != 0f)
		{
			final.xMin = rect.xMin / width;
			final.xMax = rect.xMax / width;
			final.yMin = 1f - rect.yMax / height;
			final.yMax = 1f - rect.yMin / height;
		}
		return final;
	}

	// World-space bounds of the active widgets under the transform.
	static public Bounds CalculateAbsoluteWidgetBounds (Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);
		Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		foreach (UIWidget w in widgets)
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.worldCorners)
			{
				vMax = Vector3.Max(c, vMax);
				vMin = Vector3.Min(c, vMin);
			}
		}
		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);
		return b;
	}

	static public Bounds CalculateRelativeWidgetBounds (Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }

	// Bounds of the active widgets under content, in relativeTo's local space.
	static public Bounds CalculateRelativeWidgetBounds (Transform relativeTo, Transform content)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool found = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.worldCorners)
			{
				Vector3 v = relativeTo.InverseTransformPoint(c);
				if (!found) { b = new Bounds(v, Vector3.zero); found = true; }
				else b.Encapsulate(v);
			}
		}
		return b;
	}

	// Moves the rectangle by whole pixels, carrying its anchors along.
	static public void MoveRect (UIRect rect, float x, float y)
	{
		int ix = Mathf.FloorToInt(x + 0.5f);
		int iy = Mathf.FloorToInt(y + 0.5f);
		rect.cachedTransform.localPosition += new Vector3(ix, iy);
		int anchorCount = 0;
		if (rect.leftAnchor.target) { ++anchorCount; rect.leftAnchor.absolute += ix; }
		if (rect.rightAnchor.target) { ++anchorCount; rect.rightAnchor.absolute += ix; }
		if (rect.bottomAnchor.target) { ++anchorCount; rect.bottomAnchor.absolute += iy; }
		if (rect.topAnchor.target) { ++anchorCount; rect.topAnchor.absolute += iy; }
		if (anchorCount != 0) rect.UpdateAnchors();
	}

	// Slows the velocity down and returns the distance it covers over deltaTime.
	static public Vector3 SpringDampen (ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float dampeningFactor = 1f - strength * 0.001f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float totalDampening = Mathf.Pow(dampeningFactor, ms);
		Vector3 vTotal = velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
		velocity = velocity * totalDampening;
		return vTotal * 0.06f;
	}
}
