/*
 * Shows the next tier of a staged gift item, picked with PlayerInfo.newGiftIndex + 1 as a config
 * id. OpenNewGift fills the reward list and shows either the claim control or the level still
 * needed. OnClickGet claims the tier, advances the index and removes the item once no tier
 * remains.
 */
using UnityEngine;

public class NewGiftWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UILabel mLabTips;
    [SerializeField]
    private Transform mTrOpen;
    [SerializeField]
    private BetterScrollView mScroll;
    ItemInfo mItemInfo;
    public void OpenNewGift(ItemInfo _item) {
        mItemInfo = _item;
        mLabName.text = _item.name;
        // newGiftIndex counts claimed tiers, so index 0 shows config 1.
        NewGiftData data = LoaderManager.Instance.GetConfigData<NewGiftData>(PlayerInfo.instance.newGiftIndex + 1);
        if (data != null)
        {
            mScroll.ClearData();
            RewardInfo rewardInfo = RewardInfo.NewRewardInfo(data.rewardID);
            if (rewardInfo != null)
                mScroll.AddItemList<IComonIconInfo>(rewardInfo.GetAwardItemList());
            mScroll.ResetPosition();
            // At the required level, claiming is allowed. If another tier follows, its required
            // level is shown with text 838.
            if (PlayerInfo.instance.level >= data.level)
            {
                Utils.SetActive(mTrOpen, true);
                NewGiftData next = LoaderManager.Instance.GetConfigData<NewGiftData>(PlayerInfo.instance.newGiftIndex + 2);
                if (next != null)
                {
                    Utils.SetActive(mLabTips, true);
                    mLabTips.text = LanguageManager.Instance.GetLanguage(838, next.level.ToString());
                }
                else
                {
                    Utils.SetActive(mLabTips, false);
                }
            }
            else
            {
                // Below the required level, claiming is hidden and this tier's required level is
                // shown with text 836.
                Utils.SetActive(mTrOpen, false);
                Utils.SetActive(mLabTips, true);
                mLabTips.text = LanguageManager.Instance.GetLanguage(836, data.level.ToString());
            }
        }
        else
        {
            // With no tier left the item is used up, so it is removed and the window closes.
            BagManager.GetInst().RemoveItem(_item);
            UIManager.Instance.CloseWindow<NewGiftWindow>();
        }
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<NewGiftWindow>();
    }
    public void OnClickGet()
    {
        NewGiftData data = LoaderManager.Instance.GetConfigData<NewGiftData>(PlayerInfo.instance.newGiftIndex + 1);
        if (data != null)
        {
            // The index is advanced before the next-tier check below, so that check looks one tier
            // further on. The item stays in the bag while tiers remain.
            PlayerInfo.instance.newGiftIndex++;
            Utils.HarvestReward(data.rewardID, 1, 100);
            if(LoaderManager.Instance.GetConfigData<NewGiftData>(PlayerInfo.instance.newGiftIndex + 1) == null)
            {
                BagManager.GetInst().RemoveItem(mItemInfo);
            }
            UIManager.Instance.CloseWindow<NewGiftWindow>();
        }
    }
}
