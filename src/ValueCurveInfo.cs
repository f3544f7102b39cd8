/*
 * Holds a from/to pair and a 0-to-1 shaping curve, either a named ease or an AnimationCurve chosen
 * by useEaseCurve, and maps a tween factor to a value between them.
 */
using UnityEngine;

[System.Serializable]
public class ValueCurveInfo {
	public float from=0f;
	public float to=0f;
	public bool useEaseCurve = true;
	public Ease.Type easeCurveType;
	public AnimationCurve animationCurve = AnimationCurve.Linear (0f,0f,1f,1f);

	public ValueCurveInfo(float _from,float _to,Ease.Type _easeCurveType){
		this.from = _from;
		this.to = _to;
		this.useEaseCurve = true;
		this.easeCurveType = _easeCurveType;
	}

	public ValueCurveInfo(float _from,float _to,AnimationCurve _animationCurve){
		this.from = _from;
		this.to = _to;
		this.useEaseCurve = false;
		this.animationCurve = _animationCurve;
	}

	public float Sample(float _val){
		var val = 0f;
		if (this.useEaseCurve) {
			val = Ease.TypeToFunction (this.easeCurveType) (_val);
		} else {
			val = this.animationCurve.Evaluate (_val);
		}
		// Linear blend: from 2, to 6 and shaped 0.25 give 2*0.75+6*0.25 = 3.
		return this.from * (1 - val) + this.to * val;
	}
}
