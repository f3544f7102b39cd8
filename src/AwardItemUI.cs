/*
 * Animates one award icon from a start to an end position over 1.2 seconds while fading it to
 * transparent, then calls actionFinish with itself so the owner can take it back.
 */
using System;
using UnityEngine;

public class AwardItemUI : MonoBehaviour
{
    public Transform tran;
    public UILabel mLabNum;
    public UISprite mSprIcon;
    public UISprite mSprRare;

    public Action<AwardItemUI> actionFinish;

    public void ShowAward(IComonIconInfo _info, int _count, Vector3 _start, Vector3 _end)
    {
        mSprIcon.spriteName = _info.icon;
        mLabNum.text = "x" + _count;
        mSprRare.spriteName = Utils.GetSpriteNameOfFrameByItemType(_info.quality);

        tran.localPosition = _start;
        Curve.StartCurve(gameObject, Ease.Type.CubicIn,
            _start, _end, 1.2f, (Vector3 a) => {
                tran.localPosition = a;
            }, () => {
                if (actionFinish != null)
                {
                    actionFinish(this);
                }
            }, 0);

        // Alphas go back to 1 before the fade starts, so a reused instance that faded out earlier
        // shows again.
        mLabNum.alpha = 1;
        mSprIcon.alpha = 1;
        mSprRare.alpha = 1;
        Curve.StartCurve(gameObject, Ease.Type.CubicIn,
            1, 0, 1.2f, (float a) =>
            {
                mLabNum.alpha = a;
                mSprIcon.alpha = a;
                mSprRare.alpha = a;
            }, null, 0);
    }

}
