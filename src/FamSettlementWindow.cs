/*
 * End-of-run summary for the family area, where each row shows a current value beside its best
 * record with an up or down marker and the difference. FamSettlementWindow builds five
 * SettlementNode rows from named children of mTrData and fills them on open. When it is closed, it
 * tells FamManager the settlement has ended and then runs the callback that was given to Open.
 */
using UnityEngine;

public class SettlementNode
{
    public UILabel mLabValue;

    public UISprite mSprFlag;

    public UILabel mLabAdd;

    /// <summary>
    /// Expects children named value, add and add/num under the row transform.
    /// </summary>
    public SettlementNode(Transform _tr)
    {
        mLabValue = _tr.Find("value").GetComponent<UILabel>();
        mSprFlag = _tr.Find("add").GetComponent<UISprite>();
        mLabAdd = _tr.Find("add/num").GetComponent<UILabel>();
    }

    public void SetSettlement(int _now, int _old)
    {
        mLabValue.text = _now.ToString();

        // Equal values hide the marker; otherwise the difference shown is always positive: now 5,
        // old 3 shows shang with 2, and now 3, old 5 shows xia with 2.
        if (_now == _old)
        {
            Utils.SetActive(this.mSprFlag, false);
        }
        else
        {
            Utils.SetActive(this.mSprFlag, true);

            if (_now > _old)
            {
                mSprFlag.spriteName = "shang";
                mLabAdd.text = (_now - _old).ToString();
            }
            else
            {
                mSprFlag.spriteName = "xia";
                mLabAdd.text = (_old - _now).ToString();
            }
        }

    }
}

public class FamSettlementWindow : MyWindow
{
    SettlementNode mNodeRound;

    SettlementNode mNodeMobNum;

    SettlementNode mNodeBossNum;

    SettlementNode mNodeBossLevel;

    SettlementNode mNodePoint;

    [SerializeField]
    private Transform mTrData;

    private System.Action _close;

    protected override void OnInitWindow()
    {
        this.mNodeRound = new SettlementNode(this.mTrData.Find("round"));
        this.mNodeMobNum = new SettlementNode(this.mTrData.Find("count"));
        this.mNodeBossNum = new SettlementNode(this.mTrData.Find("bossnum"));
        this.mNodeBossLevel = new SettlementNode(this.mTrData.Find("bosslevel"));
        this.mNodePoint = new SettlementNode(this.mTrData.Find("point"));
}

    protected override void OnOpenWindow()
    {
        // Current values are cast to int, and each is compared with FamManager's stored maximum
        // for the same stat.
        this.mNodeRound.SetSettlement((int)FamManager.GetInst().nowRound, FamManager.GetInst().maxRound);
        this.mNodeMobNum.SetSettlement((int)FamManager.GetInst().nowMobNum, FamManager.GetInst().maxMobNum);
        this.mNodeBossNum.SetSettlement((int)FamManager.GetInst().nowBossNum, FamManager.GetInst().maxBossNum);
        this.mNodeBossLevel.SetSettlement((int)FamManager.GetInst().nowBossLevel, FamManager.GetInst().maxBossLevel);
        this.mNodePoint.SetSettlement(FamManager.GetInst().nowPoint, FamManager.GetInst().maxHightPoint);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<FamSettlementWindow>();
        FamManager.GetInst().OnEndSettlement();
        if (this._close != null)
        {
            this._close.Invoke();
        }
    }

    public static void Open(System.Action _close)
    {
        // The callback is stored on the opened instance, and OnClickClose runs it after ending the
        // settlement.
        UIManager.Instance.OpenWindow<FamSettlementWindow>()._close = _close;
    }
}
