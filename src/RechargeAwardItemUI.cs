/*
 * Shows one cumulative recharge award tier: its reward items, and whether it is claimed, claimable
 * or still needs more spending. Reward icons are pooled per row and reused across rebinds, and
 * unused ones are hidden. RefreshState compares IapManager.sumMoney with the tier's money and
 * PlayerInfo's claimed set. OnClickAward checks the same conditions again before marking the tier
 * claimed and granting its reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class RechargeAwardItemUI : BetterScrollObject
{
    /// <summary>
    /// Pool of reward icons; it only grows, and surplus entries are hidden rather than removed.
    /// </summary>
    List<FinalItemUI> mListItem = new List<FinalItemUI>();
    [SerializeField]
    UILabel mLabCount;
    [SerializeField]
    Transform mTrAward;
    [SerializeField]
    Transform mTrHasGet;
    [SerializeField]
    UIGrid mGrid;
    public RechargeAwardData nowInfo
    {
        get
        {
            if (Data != null)
            {
                return Data as RechargeAwardData;
            }
            return null;
        }
    }
    protected override void OnChange()
    {
        RefreshUI();
    }
    public void RefreshUI()
    {
        RechargeAwardData info = nowInfo;
        if (info != null)
        {
            List<IComonIconInfo> listReward = RewardInfo.NewRewardInfo(info.rewardID).GetAwardItemList();
            for (int i = 0; i < listReward.Count; i++)
            {
                FinalItemUI finalItemUI = null;
                // Reuses a pooled icon when one exists at this index and reactivates it.
                if (i < mListItem.Count)
                {
                    finalItemUI = mListItem[i];
                    finalItemUI.gameObject.SetActive(true);
                }
                else
                {
                    // New icons are made from the FinalItemUI prefab, parented to the grid and
                    // scaled to 0.9.
                    GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
                    go.AddComponent<UIDragBetterScrollView>();
                    Utils.SetTransParent(go, mGrid.transform);
                    go.transform.localScale = Vector3.one * 0.9f;
                    finalItemUI = go.GetComponent<FinalItemUI>();
                    mListItem.Add(finalItemUI);
                }
                finalItemUI.SetFinalItemUI(listReward[i], true);
            }
            // If the pool holds 5 icons and this tier has 3 rewards, icons 3 and 4 are hidden.
            for (int i = listReward.Count; i < mListItem.Count; i++)
            {
                mListItem[i].gameObject.SetActive(false);
            }

            // Repositioned after the active set changes so hidden icons leave no gaps.
            mGrid.Reposition();
            RefreshState();
        }
    }
    public void RefreshState()
    {
        RechargeAwardData info = nowInfo;
        if (info != null)
        {
            if (PlayerInfo.instance.HasGetRechargeAward(info.id))
            {
                Utils.SetActive(mTrAward, false);
                Utils.SetActive(mTrHasGet, true);
                Utils.SetActive(mLabCount, false);
            }
            else
            {
                // With sumMoney 60 and money 100, the claim button stays hidden and the label
                // shows text 123 with the remaining 40.
                if (IapManager.GetInst().sumMoney >= info.money)
                {
                    Utils.SetActive(mTrAward, true);
                    Utils.SetActive(mLabCount, false);
                }
                else
                {
                    Utils.SetActive(mTrAward, false);
                    Utils.SetActive(mLabCount, true);
                    mLabCount.text = LanguageManager.Instance.GetLanguage(123, (info.money - IapManager.GetInst().sumMoney).ToString());
                }
                Utils.SetActive(mTrHasGet, false);
            }
        }
    }
    public void OnClickAward()
    {
        AudioSourceManager.Instance.PlaySound("click");
        RechargeAwardData info = nowInfo;
        if (info != null)
        {
            // Both conditions are checked here again instead of relying on the button being
            // visible; the row's display is not refreshed by this method.
            if (!PlayerInfo.instance.HasGetRechargeAward(info.id) && IapManager.GetInst().sumMoney >= info.money)
            {
                PlayerInfo.instance.SetRechargeAward(info.id);
                Utils.HarvestReward(info.rewardID, 1, 100);
            }
        }
    }
}
