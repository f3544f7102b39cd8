/*
 * A scroll-list row that shows one profit type's icon, name and current amount, plus a floating
 * +N/-N label played by ShowEffect. The row owns one curve id, made in OnInit, and the floating
 * label's animation runs under that id. Refreshing the row or disabling it removes that curve.
 */
using System;
using UnityEngine;

public class SlaveProfitItemUI : BetterScrollObject
{
    [SerializeField]
    private UILabel curName;

    [SerializeField]
    private UILabel getValue;

    [SerializeField]
    private UILabel addValue;

    [SerializeField]
    private UISprite icon;

    private long curveId;

    protected override void OnInit()
    {
        Utils.SetActive(this.addValue, false);
        // Each row gets its own id, so removing its curve does not touch other rows' animations.
        this.curveId = Curve.GenerInstanceID();
    }

    public SlaveProfitInfo nowInfo
    {
        get
        {
            return base.Data == null ? null : (base.Data as SlaveProfitInfo);
        }
    }

    protected override void OnChange()
    {
        this.RefreshDetail();
    }

    public void RefreshDetail()
    {
        // Stops any running float animation before redrawing for new data.
        Curve.RemoverCurve(this.curveId);
        this.RefreshUI();
    }

    private void OnDisable()
    {
        Curve.RemoverCurve(this.curveId);
    }

    private void RefreshUI()
    {
        SlaveProfitInfo slaveProfitInfo = this.nowInfo;
        if (slaveProfitInfo != null)
        {
            this.icon.spriteName = slaveProfitInfo.icon;
            this.curName.text = slaveProfitInfo.name;
            this.getValue.text = slaveProfitInfo.count.ToString();
        }
    }

    public void ShowEffect(int value)
    {
        Utils.SetActive(this.addValue, true);
        int num = value;
        // Positive values show in green with a plus sign, and zero and negatives show in red. For
        // example, 5 gives "+5", 0 gives "0" and -3 gives "-3".
        if (num > 0)
        {
            this.addValue.text = "+" + num;
            this.addValue.color = Color.green;
        }
        else
        {
            this.addValue.text = num.ToString();
            this.addValue.color = Color.red;
        }
        // The label starts at (60, -5) and rises 20 units to (60, 15) while its alpha goes from 1
        // to 0.
        Vector3 startVec = new Vector3(60f, -5f, 0f);
        Vector3 endVec = startVec + new Vector3(0f, 20f, 0f);
        this.addValue.transform.localPosition = startVec;
        this.addValue.alpha = 1f;
        // Runs under the row's curveId so RefreshDetail and OnDisable can remove it. The
        // completion callback hides the label again.
        Curve.StartCurve(this.curveId, Ease.Type.QuadIn, 0f, 1f, 1f, delegate(float a)
        {
            this.addValue.alpha = Mathf.Lerp(1f, 0f, a);
            this.addValue.transform.localPosition = Vector3.Lerp(startVec, endVec, a);
        }, delegate ()
        {
            this.addValue.gameObject.SetActive(false);
        }, 0f);
    }
}
