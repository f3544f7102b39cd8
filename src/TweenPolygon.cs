/*
 * Tweens chosen side ratios of the UIPolygon on this object: Begin records each listed side's
 * current ratio as its start, and OnUpdate lerps every listed side from that start to its target
 * by factor.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tween the side ratios of a UIPolygon: each listed side goes from its current ratio to the given one.
/// </summary>
[RequireComponent(typeof(UIPolygon))]
public class TweenPolygon : UITweener
{
	public KeyValuePair<int, float>[] to;

	UIPolygon mPolygon;
	Dictionary<int, float> mFrom = new Dictionary<int, float>();

	public UIPolygon cachedPolygon { get { if (mPolygon == null) mPolygon = GetComponent<UIPolygon>(); return mPolygon; } }

	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (to == null || cachedPolygon == null) return;
		for (int i = 0; i < to.Length; i++)
		{
			float from;
			// A side missing from mFrom, for example when to is set without Begin, starts from 0
			// because TryGetValue leaves from at its default.
			mFrom.TryGetValue(to[i].Key, out from);
			cachedPolygon.SetSidesRatio(to[i].Key, Mathf.Lerp(from, to[i].Value, factor));
		}
	}

	//指定された辺の比率へtweenする。
	static public TweenPolygon Begin (GameObject go, float duration, KeyValuePair<int, float>[] kvps)
	{
		TweenPolygon comp = UITweener.Begin<TweenPolygon>(go, duration);
		comp.to = kvps;
		comp.mFrom.Clear();
		for (int i = 0; i < kvps.Length; i++)
			comp.mFrom[kvps[i].Key] = comp.cachedPolygon != null ? comp.cachedPolygon.GetSideRatio(kvps[i].Key) : 0f;

		// A duration of zero or less jumps straight to the targets and disables the component.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
