/*
 * Plays a named clip through the AudioSourceManager singleton when the NGUI event matching the
 * chosen trigger reaches this object. Hover, press, click and select respect canPlay, while the
 * enable, disable and Play paths do not check it. Custom has no event handler, so it plays only
 * through Play.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a button allows you to play a specified sound when the button is clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/UI Sound Effect")]
public class UISoundEffect : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		Custom,
		OnEnable,
		OnDisable,
	}

	/// <summary>
	/// Which event will trigger the sound.
	/// </summary>

	public Trigger trigger = Trigger.OnClick;

	/// <summary>
	/// Sound to play when the button gets clicked.
	/// </summary>

	public string clipName;

    bool mIsOver = false;

	/// <summary>
	/// A disabled component or a disabled UIButton on the same object blocks event-driven sounds.
	/// </summary>
	bool canPlay
    {
		get
        {
			if (!enabled) return false;

			UIButton btn = GetComponent<UIButton>();
			return (btn == null || btn.isEnabled);
		}
	}

	void OnEnable ()
	{
		if (trigger == Trigger.OnEnable)
        {
			if( AudioSourceManager.Instance != null ) AudioSourceManager.Instance.PlaySound( clipName, false );
        }
	}

	void OnDisable ()
	{
		if (trigger == Trigger.OnDisable)
        {
			if( AudioSourceManager.Instance != null ) AudioSourceManager.Instance.PlaySound( clipName, false );
        }
	}

	void OnHover (bool isOver)
	{
		if (trigger == Trigger.OnMouseOver)
		{
			// With the OnMouseOver trigger, a repeated hover state is dropped, so the sound plays
			// once per entry.
			if (mIsOver == isOver)	return;
			mIsOver = isOver;
		}

		if ( canPlay )
		{
			if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
            {
				if( AudioSourceManager.Instance != null ) AudioSourceManager.Instance.PlaySound( clipName, false );
            }
		}
	}

	void OnPress (bool isPressed)
	{
        if (trigger == Trigger.OnPress)
        {
            // mIsOver is reused here to track the press state, so a repeated press event is
            // ignored.
            if (mIsOver == isPressed)	return;
            mIsOver = isPressed;
        }

		if ( canPlay )
		{
			if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
            {
				if( AudioSourceManager.Instance != null ) AudioSourceManager.Instance.PlaySound( clipName, false );
            }
		}
	}

	void OnClick ()
	{
		if (canPlay && trigger == Trigger.OnClick)
        {
			if( AudioSourceManager.Instance != null ) AudioSourceManager.Instance.PlaySound( clipName, false );
        }
	}

	void OnSelect (bool isSelected)
	{
		// Losing selection is always forwarded as a hover-out. Gaining it counts as a hover only
		// under the controller scheme, so controller focus plays hover sounds.
		if (canPlay && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)) OnHover(isSelected);
	}

	/// <summary>
	/// Play ignores the trigger and canPlay, and plays the clip whenever the manager exists.
	/// </summary>
	public void Play()
    {
		if( AudioSourceManager.Instance != null ) AudioSourceManager.Instance.PlaySound( clipName, false );
    }
}
