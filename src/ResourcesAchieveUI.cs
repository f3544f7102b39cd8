/*
 * Plays a floating reward popup. StartShow sets the icon and text, then runs three curves
 * together. One moves the node from the origin up 160 units over _time, one fades icon and label
 * from 1 to 0 over the same time, and one shrinks the scale from _scale to 1 over 0.3 s. When the
 * move finishes, actionFinish receives this instance so its owner can hide and reuse it. The three
 * curve ids are created once in Awake and removed in OnDestroy.
 */
using System;
using UnityEngine;

/// <summary>
/// 显示将该奖励
/// </summary>
public class ResourcesAchieveUI : MonoBehaviour
{
    public Action<ResourcesAchieveUI> actionFinish;
    public Transform trans;
    public UISprite iconSpr;
    public UILabel infoLab;

    /// <summary>
    /// Each of the three simultaneous curves has its own id.
    /// </summary>
    protected long mCurveId1;
    protected long mCurveId2;
    protected long mCurveId3;

    private void Awake()
    {
        mCurveId1 = Curve.GenerInstanceID();
        mCurveId2 = Curve.GenerInstanceID();
        mCurveId3 = Curve.GenerInstanceID();
    }

    private void OnDestroy()
    {
        Curve.RemoverCurve(mCurveId1);
        Curve.RemoverCurve(mCurveId2);
        Curve.RemoverCurve(mCurveId3);
    }

    public void StartShow(string _icon, string _text, float _time = 2f, float _scale = 1.8f)
    {
        Utils.SetActive(trans, true);
        iconSpr.spriteName = _icon;
        infoLab.text = _text;

        // Resetting to the origin makes a reused popup start from the same place as a new one.
        trans.localPosition = Vector3.zero;
        Curve.StartCurve(mCurveId1, "Curver3", Vector3.zero, new Vector3(0, 160f, 0), _time,
            (Vector3 a) =>
            {
                if (trans != null)
                {
                    trans.localPosition = a;
                }
            },
            () =>
            {
                // Only the move curve reports completion. The fade shares its duration, so both
                // end together.
                if (actionFinish != null)
                {
                    actionFinish(this);
                }
            }
        );

        Curve.StartCurve(mCurveId2, Ease.Type.QuadIn, 1, 0, _time, (float a) =>
         {
             iconSpr.alpha = a;
             infoLab.alpha = a;
         });

        Curve.StartCurve(mCurveId3, Ease.Type.CubicIn, Vector3.one * _scale, Vector3.one, 0.3f, (Vector3 a) =>
        {
            trans.localScale = a;
        });
    }
}
