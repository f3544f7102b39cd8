// Stand-in for NGUI (Tasharen's UI library for Unity): UIInput, a text field: its value shows in its label, and it tells of changes and of its submit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	static public UIInput current;

	public UILabel label;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[System.NonSerialized] protected string mValue;
	[System.NonSerialized] protected string mDefaultText = "";

	// Shown while the value is empty.
	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue ?? ""; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}

	// Submits the value, as the return key does.
	public void Submit ()
	{
		if (!NGUITools.GetActive(this) || current != null) return;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = null;
	}

	public void UpdateLabel ()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}
