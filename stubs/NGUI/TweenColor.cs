// Stand-in for NGUI (Tasharen's UI library for Unity): TweenColor, which tints a widget from one colour to another.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	bool mCached = false;
	Color mColor = Color.white;

	// Without a widget the value is only kept.
	public Color value
	{
		get
		{
			if (!mCached) { mWidget = GetComponent<UIWidget>(); mCached = true; }
			return mWidget != null ? mWidget.color : mColor;
		}
		set
		{
			if (!mCached) { mWidget = GetComponent<UIWidget>(); mCached = true; }
			if (mWidget != null) mWidget.color = value;
			else mColor = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

	static public TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
