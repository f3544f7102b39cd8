/*
 * Draws the tutorial overlay for whatever guide GuideManager currently holds. OnRefreshGuide shows
 * or hides the notice text, places it at a named anchor, and puts a pooled particle effect and an
 * arrow on the guide's target transform. The effect goes back to the pool when the window closes
 * or when the guide has no target.
 */
using UnityEngine;

public class GuideWindow : MyWindow
{
    public Transform mTrEffect;
    public Transform mArrowTrans;

    public Transform mTrNotice;
    public UILabel mLabInfo;

    private ParticleCtrl mParticleEffect = null;
    protected UIEffect mUIEffect = null;

    protected override void OnInitWindow()
    {
        // Marks this as a guide-layer window.
        mbGuideLayerWnd = true;
        Utils.SetActive(mTrNotice, false);
    }

    protected override void OnOpenWindow()
    {
    }

    protected override void OnCloseWindow()
    {
        ReverEffect();
    }

    public void OnClickClose()
    {
    }

    public void OnRefreshGuide()
    {
        //注意 index顺序 ，尽量用枚举
        GuideBase currentInstance = GuideManager.GetInst().nowGuide;
        if (currentInstance == null)
        {
            return;
        }
        //tips
        if (currentInstance.noticeType== 0)
        {
            Utils.SetActive(mTrNotice, false);
        }
        else
        {           

            Utils.SetActive(mTrNotice, true);

            mLabInfo.text = currentInstance.noticeString;

            // A non-zero noticeType picks the child "pos" followed by that number as an anchor,
            // for example "pos2". A missing anchor puts the notice at the local origin.
            var posTr = transform.Find("pos" + ((int)currentInstance.noticeType).ToString());
            if(posTr!=null)
            {
                mTrNotice.localPosition = posTr.localPosition;
            }
            else
            {
                mTrNotice.localPosition = Vector3.zero;
            }

        }

        var pTransform = currentInstance.GetGuideTransform();

        // With no target, the effect is pooled and the arrow hidden. mParticleEffect becomes null,
        // so a later target spawns the effect again.
        if (pTransform == null)
        {
            ReverEffect();
            Utils.SetActive(mArrowTrans, false);
            return;
        }

        // The effect is spawned only once per target session. The UIEffect holder is created
        // lazily on mTrEffect.
        if (mParticleEffect == null)
        {
            if (mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mTrEffect.gameObject, 100);
            }

            mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, "Prefabs/Effect/GuideEffect");
            Utils.SetActive(mArrowTrans, true);
        }

        var bound = NGUIMath.CalculateAbsoluteWidgetBounds(pTransform);

        var min = transform.InverseTransformPoint(bound.min);
        var max = transform.InverseTransformPoint(bound.max);

        // The effect follows the target's world position, while the arrow uses the local offset
        // and rotation supplied by the guide.
        mTrEffect.position = pTransform.position;

        mArrowTrans.localPosition = currentInstance.arrowOffset;
        mArrowTrans.localRotation = currentInstance.arrowQua;
    }

    private void ReverEffect()
    {
        if (mParticleEffect != null)
        {
            // The effect is returned under the same prefab path it was loaded from, and the field
            // is cleared so it is not returned twice.
            ParticlePool.Instance.RevertObject("Prefabs/Effect/GuideEffect", mParticleEffect, true);
            mParticleEffect = null;
        }
    }
}
