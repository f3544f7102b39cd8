/*
 * Drives one floating reminder row, with a label and an icon, that fades out and slides down to a
 * target height. StartShow fills the row, sets it fully opaque and restarts its show timer, and
 * canFinish turns true after 2 seconds of showing. EndShow fades every child widget to zero and
 * then reports the row back through actionFinished. SetTargetY lets a list owner push the row
 * down, and Update then moves it there.
 */
using System;
using UnityEngine;

public class FloatReminderBlackStyleUI : MonoBehaviour
{
    public Transform trans;
    public UILabel mLabContent;
    public UISprite mSprIcon;
    public Action<FloatReminderBlackStyleUI> actionFinished;
    private UIWidget[] mWidges;
    private float mShowTime;
    private float mTargetY;
    private bool mMoveing;
    private static float moveSpeed = 120f;

    private void Awake()
    {
        // The widgets are gathered once here, so widgets added under trans later are not faded by
        // StartShow or EndShow.
        this.mWidges = this.trans.GetComponentsInChildren<UIWidget>();
    }

    public void StartShow(string _str, string _icon)
    {
        this.mLabContent.text = _str;
        this.mSprIcon.spriteName = _icon;
        Utils.SetWidgesAlpa(this.mWidges, 1f);
        this.mShowTime = 0f;
    }

    public void EndShow()
    {
        Curve.StartCurve(Ease.Type.QuadInOut, 1f, 0f, 0.5f, delegate (float a)
        {
            // Unity's overloaded == reports a destroyed object as null, so the fade callbacks stop
            // if the row is destroyed while the curve is still running.
            if (this == null)
            {
                return;
            }
            Utils.SetWidgesAlpa(this.mWidges, a);
        }, delegate ()
        {
            if (this == null)
            {
                return;
            }
            if (actionFinished != null)
            {
                actionFinished(this);
            }
        }, 0f);
    }

    public void SetTargetY(float _y)
    {
        if (mTargetY != _y)
        {
            this.mTargetY = _y;
            // Movement starts only when the target actually changes, so sending the same target
            // again each frame does not restart anything.
            this.mMoveing = true;
        }
    }

    private void Update()
    {
        this.mShowTime += Time.deltaTime;
        if (this.mMoveing)
        {
            // Rows only move downward, at 120 units per second. Moving from y 60 to y 0 takes 0.5
            // s, and a target above the current y is snapped to on the first frame.
            float num = Utils.GetLocalPositionY(this.trans) - (Time.deltaTime * moveSpeed);
            if (num <= this.mTargetY)
            {
                this.mMoveing = false;
                Utils.SetLocalPositionY(this.trans, this.mTargetY);
            }
            else
            {
                Utils.SetLocalPositionY(this.trans, num);
            }
        }
    }

    public bool canFinish
    {
        get
        {
            return (this.mShowTime >= 2f);
        }
    }
}
