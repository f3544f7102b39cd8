/*
 * Plays an alpha animation on a notice entry through Curve and writes each curve value to the
 * label and background alpha. At the end it passes the node to a callback. ShowNormalAni and
 * ShowPopAni run the same curve, and RemoveShow stops the latest one.
 */
using UnityEngine;

public class NoticeNodeUI : MonoBehaviour
{
    public UILabel mLabInfo;
    public UISprite mSprBk;

    long mCurveID;
    public void ShowNormalAni(System.Action<NoticeNodeUI> _callback) {
        mCurveID = Curve.GenerInstanceID();

        // Both alphas start at 1, so a reused node is visible again.
        mLabInfo.alpha = 1;
        mSprBk.alpha = 1;
        Curve.StartCurve(gameObject, mCurveID, Ease.Type.QuadIn, 1.0f, 0.0f, 1.5f, (_a) =>
         {
             // Unity's == is true for a destroyed object, so steps after destruction are skipped.
             if (this == null) return;
             mLabInfo.alpha = _a;
             mSprBk.alpha = _a;
         }, () => { _callback?.Invoke(this); }, 0);
    }

    public void ShowPopAni(System.Action<NoticeNodeUI> _callback)
    {
        mCurveID = Curve.GenerInstanceID();

        mLabInfo.alpha = 1;
        mSprBk.alpha = 1;
        Curve.StartCurve(gameObject, mCurveID, Ease.Type.QuadIn, 1.0f, 0.0f, 1.5f, (_a) =>
        {
            if (this == null) return;
            mLabInfo.alpha = _a;
            mSprBk.alpha = _a;
        }, () => { _callback?.Invoke(this); }, 0);
    }

    public void RemoveShow() {
        // mCurveID stays 0 until an animation has started.
        if (mCurveID != 0)
            Curve.RemoverCurve(mCurveID);
    }
}
