/*
 * Shows the player's fam records and buffs and starts a run. OnInitWindow builds one
 * PropertyRateAdd row for each entry of FamManager's famBuffList, and OnOpenWindow fills every
 * label from FamManager before refreshing those rows. While the window is registered, FamAttribute
 * events rewrite only the label of the attribute that changed, and FamManager's actionBuffChange
 * refreshes the buff rows. OnClickGo spends one miJingStone from the bag and sends the player to a
 * stage picked at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabMaxRound;

    [SerializeField]
    private UILabel mLabMaxMobNum;

    [SerializeField]
    private UILabel mLabMaxBossNum;

    [SerializeField]
    private UILabel mLabMaxBossLevel;

    [SerializeField]
    private UILabel mLabPoint;

    [SerializeField]
    private UILabel mLabMaxPoint;

    [SerializeField]
    private UIGrid mBuffGrid;

    [SerializeField]
    private UILabel mLabMiJingStone;

    protected override void OnInitWindow()
    {
        // Rows are built once per window instance, and OnBuffChange only refreshes rows that
        // already exist, so a buff added to famBuffList later gets no row.
        List<FamBuffNode> famBuffList = FamManager.GetInst().famBuffList;
        for (int i = 0; i < famBuffList.Count; i++)
        {
            GameObject prefab = LoaderManager.Instance.GetUIPrefab("PropertyRateAdd");
            Utils.SetTransParent(prefab, mBuffGrid.gameObject);
            PropertyRateAdd item = new PropertyRateAdd(famBuffList[i], prefab.transform);
            mListPropertyRateAdd.Add(item);
        }
    }
    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.FamAttribute, OnFamAttributeChange);
        // This is a plain delegate rather than a RegisterEvent registration, so OnUnRegisterEvent
        // detaches it by hand.
        FamManager.GetInst().actionBuffChange += OnBuffChange;
    }
    protected override void OnUnRegisterEvent()
    {
        base.OnUnRegisterEvent();
        FamManager.GetInst().actionBuffChange -= OnBuffChange;
    }
    protected override void OnOpenWindow()
    {
        mLabMaxBossLevel.text = FamManager.GetInst().maxBossLevel.ToString();
        mLabMaxBossNum.text = FamManager.GetInst().maxBossNum.ToString();
        mLabMaxMobNum.text = FamManager.GetInst().maxMobNum.ToString();
        mLabMaxPoint.text = FamManager.GetInst().maxHightPoint.ToString();
        mLabMaxRound.text = FamManager.GetInst().maxRound.ToString();
        // Current points are shown against their cap; for example, point 30 and maxPoint 100 give
        // "30/100".
        mLabPoint.text = FamManager.GetInst().point.ToString() + "/" + FamManager.GetInst().maxPoint.ToString();
        OnBuffChange();
        // The grid is laid out here, after the rows created in OnInitWindow exist.
        mBuffGrid.Reposition();

        OnRefreshStoneNum();
    }
    protected void OnBuffChange()
    {
        for (int i = 0; i < mListPropertyRateAdd.Count; i++)
        {
            mListPropertyRateAdd[i].RefreshUI();
        }
    }
    protected void OnRefreshStoneNum()
    {
        int needCount = 1;
        int haveCount = BagManager.GetInst().GetItemCount(BagManager.miJingStone);
        // Shows the fixed cost of one stone before the owned count and turns red when none are
        // owned; for example, 0 owned gives "1/0" in red.
        mLabMiJingStone.text = needCount + "/" + haveCount;
        mLabMiJingStone.color = needCount > haveCount ? Color.red : Color.white;
    }
    void OnFamAttributeChange(System.EventArgs _e)
    {
        // Events whose arguments are not EventArgs<FamAttributeType> are ignored.
        EventArgs<FamAttributeType> e = _e as EventArgs<FamAttributeType>;
        if(e == null)
        {
            return;
        }
        switch (e.param1)
        {
            case FamAttributeType.maxBossLevel:
                mLabMaxBossLevel.text = FamManager.GetInst().maxBossLevel.ToString();
                break;
            case FamAttributeType.maxBossNum:
                mLabMaxBossNum.text = FamManager.GetInst().maxBossNum.ToString();
                break;
            case FamAttributeType.maxMobNum:
                mLabMaxMobNum.text = FamManager.GetInst().maxMobNum.ToString();
                break;
            // Point and maxPoint share one "point/max" label, so a change to either rewrites it.
            case FamAttributeType.point:
            case FamAttributeType.maxPoint:
                mLabPoint.text = FamManager.GetInst().point.ToString() + "/" + FamManager.GetInst().maxPoint.ToString();
                break;
            case FamAttributeType.maxRound:
                mLabMaxRound.text = FamManager.GetInst().maxRound.ToString();
                break;
            case FamAttributeType.maxHightPoint:
                mLabMaxPoint.text = FamManager.GetInst().maxHightPoint.ToString();
                break;
        }
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<FamWindow>();
    }
    /// <summary>
    /// Filled once in OnInitWindow with one entry per buff, in famBuffList order.
    /// </summary>
    List<PropertyRateAdd> mListPropertyRateAdd = new List<PropertyRateAdd>();

    /// <summary>
    /// Time of the last launch that consumed a stone, used to ignore repeated clicks.
    /// </summary>
    float mLastGoTime = 0.0f;

    public void OnClickGo()
    {
        // Clicks within one second of the last launch are ignored. realtimeSinceStartup keeps
        // counting even when Time.timeScale is 0.
        if (Time.realtimeSinceStartup - mLastGoTime < 1.0f)
        {
            return;
        }
        if (BagManager.GetInst().GetItemCount(BagManager.miJingStone) >= 1)
        {
            // The window closes and the cooldown starts only if the stone was actually removed.
            if (BagManager.GetInst().RemoveItemByConfigId(BagManager.miJingStone, 1))
            {
                UIManager.Instance.CloseWindow<FamWindow>();
                mLastGoTime = Time.realtimeSinceStartup;
                // The int overload of Random.Range excludes its upper bound, so it can pick any
                // index of famSence and never one past its end.
                PlayerStage.ChangeStage(GameUtils.famSence[Random.Range(0, GameUtils.famSence.Length)], new StageParam(0, 0));
            }
        }
        else
        {
            GameNotice.ShowNotcie(99);
        }
    }

    public void OnClickRank()
    {
        RankManager.GetInst().OpenRank(ServerRankType.fam);
    }

    public void OnClickTips()
    {
        TipsWindow window = UIManager.Instance.OpenWindow<TipsWindow>();
        window.ShowTips(804, 805);
    }
}
