// Stand-in for NGUI (Tasharen's UI library for Unity): TweenAlpha, which fades a widget or panel from one alpha to another.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	bool mCached = false;
	float mAlpha = 1f;

	// Without a widget or panel the value is only kept.
	public float value
	{
		get
		{
			if (!mCached) { mRect = GetComponent<UIRect>(); mCached = true; }
			return mRect != null ? mRect.alpha : mAlpha;
		}
		set
		{
			if (!mCached) { mRect = GetComponent<UIRect>(); mCached = true; }
			if (mRect != null) mRect.alpha = value;
			else mAlpha = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	static public TweenAlpha Begin (GameObject go, float duration, float alpha, float delay = 0f)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration, delay);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
