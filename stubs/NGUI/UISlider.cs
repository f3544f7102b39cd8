// Stand-in for NGUI (Tasharen's UI library for Unity): UISlider, a value from 0 to 1 shown by how much of its foreground is filled.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : UIWidgetContainer
{
	static public UISlider current;

	[HideInInspector][SerializeField] protected UIWidget mFG;
	[HideInInspector][SerializeField] protected float mValue = 1f;

	// Zero or one: any value; more: only that many evenly spaced values.
	public int numberOfSteps = 0;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public UIWidget foregroundWidget { get { return mFG; } set { if (mFG != value) { mFG = value; ForceUpdate(); } } }

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			float before = this.value;
			mValue = val;
			if (before == this.value) return;
			ForceUpdate();
			if (current == null && NGUITools.GetActive(this))
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}

	void Start () { ForceUpdate(); }

	// A filled sprite fills to the value; another foreground is drawn up to it.
	public void ForceUpdate ()
	{
		if (mFG == null) return;
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) sprite.fillAmount = value;
		else mFG.drawRegion = new Vector4(0f, 0f, value, 1f);
	}
}
