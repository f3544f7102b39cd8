/*
 * A promotion dialog for one companion. SetSlaveInfo shows the current and next-stage caps (max
 * level, ability level, grow-book level) side by side, along with the required book item and how
 * many the bag holds. OnClickUp spends one book and promotes the companion. The FinalItemUI cell
 * that displays the book is created once at init under mTrCost, so SetSlaveInfo relies on init
 * having run.
 */
using UnityEngine;

public class SlaveUpWindow : MyWindow
{
   

    [SerializeField]
    private UILabel mLabNowName;
    [SerializeField]
    private UILabel mLabNextName;
    [SerializeField]
    private UILabel mLabAddPoint;
    [SerializeField]
    private UILabel mLabNowLevel;
    [SerializeField]
    private UILabel mLabNextLevel;
    [SerializeField]
    private UILabel mLabNowAblityLevel;
    [SerializeField]
    private UILabel mLabNextAblityLevel;
    [SerializeField]
    private UILabel mLabNowGrowBookLevel;
    [SerializeField]
    private UILabel mLabNextGrowBookLevel;
    [SerializeField]
    private Transform mTrCost;
    [SerializeField]
    private UILabel mLabCostNum;

    private FinalItemUI mFinalItemUI;

    private SlaveInfo mSlaveInfo;

    protected override void OnInitWindow()
    {
        GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
        Utils.SetTransParent(go, mTrCost);
        mFinalItemUI = go.GetComponent<FinalItemUI>();
    }

    public void SetSlaveInfo(SlaveInfo _slave)
    {
        mSlaveInfo = _slave;
        SlaveData nextdata = _slave.GetUpSlaveData();
        // A companion with no next stage leaves the labels showing the previous companion's
        // values, and mSlaveInfo is cleared so nothing can be promoted.
        if (nextdata ==  null)
        {
            mSlaveInfo = null;
            return;
        }
        mLabNowName.text = mSlaveInfo.configName;
        mLabNextName.text = LanguageManager.Instance.GetLanguage(nextdata.nameLid);
        mLabAddPoint.text = mSlaveInfo.GetUpPoint().ToString();
        mLabNowLevel.text = mSlaveInfo.maxLevel.ToString();
        mLabNextLevel.text = nextdata.maxLevel.ToString();
        mLabNowAblityLevel.text = mSlaveInfo.maxAbilityLevel.ToString();
        mLabNextAblityLevel.text = nextdata.maxAbilityLevel.ToString();
        mLabNowGrowBookLevel.text = mSlaveInfo.maxGrowBook.ToString();
        mLabNextGrowBookLevel.text = nextdata.maxGrowBook.ToString();

        ItemInfo item = ItemInfo.NewItemInfo(_slave.upBookConfigID);
        mFinalItemUI.SetFinalItemUI(item, true);
        int cost = BagManager.GetInst().GetItemCount(_slave.upBookConfigID);
        // Reads as needed over owned, where one book is always needed; the label turns red when
        // the bag holds none.
        mLabCostNum.text = "1/" + cost;
        mLabCostNum.color = cost > 0 ? Color.white : Color.red;
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SlaveUpWindow>();
    }

    public void OnClickUp()
    {
        // Null here means no companion was set, or the companion had no next stage.
        if (mSlaveInfo == null)
        {
            return;
        }
        // The book is removed first and the promotion is applied only if removal succeeds. Only
        // then does the window close; otherwise it stays open and shows a notice.
        if(BagManager.GetInst().RemoveItemByConfigId(mSlaveInfo.upBookConfigID))
        {
            mSlaveInfo.UPState();
            UIManager.Instance.CloseWindow<SlaveUpWindow>();
        }
        else
        {
            GameNotice.ShowNotcie(161);
        }
    }
}
