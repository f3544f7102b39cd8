/*
 * Drives the hang-up screen: a scroll list of hang-up entries, a grid of equipment rewards for the
 * chosen entry, and row widgets for award entries and settlement items. When it opens,
 * HangUpWindow picks the entry matching HangUpManager.lastHangUpID and starts it through
 * HangUpManager. Once the scroll view has built its rows, the window gives each HangUpItemUI row a
 * click action and a selection predicate. Picking a different open row restarts the hang-up and
 * refreshes the row markers and the reward grid. HangUpManager calls RefreshHangUp back through
 * actionNewTurn until the window unregisters, which also clears the hang-up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One scroll row for a HangUpInfo. HangUpWindow assigns actionSelectClick and funSelect after the
/// scroll view builds the row; until then the select marker stays hidden and clicks do nothing.
/// </summary>
public class HangUpItemUI : BetterScrollObject
{
    [SerializeField]
    UILabel mLabName;
    [SerializeField]
    UILabel mLabGold;
    [SerializeField]
    UILabel mLabExp;
    [SerializeField]
    Transform mTrSelect;
    [SerializeField]
    Transform mTrBk;

    public Action<HangUpInfo> actionSelectClick;

    public Func<HangUpInfo, bool> funSelect;

    public HangUpInfo nowHangUpInfo
    {
        get
        {
            return Data as HangUpInfo;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }
    public void RefreshUI()
    {
        HangUpInfo info = nowHangUpInfo;
        if (info != null)
        {
            mLabName.text = info.name;
            string gold = info.reward.gold.ToString();
            int redGold = PlayerInfo.instance.GetParam(SpecPropertyType.hangupMobGoldAdd, SpecPropertyParamType.intParam);
            // The bonus is added in NGUI colour markup. For example, gold 100 with a bonus of 20
            // displays as 100[00ff00]+20[-], with the +20 shown green. A bonus of zero or less
            // adds nothing.
            if (redGold > 0)
            {
                gold = gold + "[00ff00]+" + redGold.ToString() + "[-]";
            }
            mLabGold.text = gold;
            string exp = info.reward.exp.ToString();
            int redExp = PlayerInfo.instance.GetParam(SpecPropertyType.hangupMobExpAdd, SpecPropertyParamType.intParam);
            if (redExp > 0)
            {
                exp = exp + "[00ff00]+" + redExp.ToString() + "[-]";
            }
            mLabExp.text = exp;

            RefreshSelect();

            // Locked entries grey out the text and background and drop the outline. The else
            // branch resets every property this branch changes, so a row drawn locked and later
            // drawn open does not stay grey.
            if (!info.isOpen)
            {
                mLabGold.color = new Color(0.63f, 0.63f, 0.63f);
                mLabGold.effectStyle = UILabel.Effect.None;
                mLabExp.color = new Color(0.63f, 0.63f, 0.63f);
                mLabExp.effectStyle = UILabel.Effect.None;
                mLabName.color = new Color(0.63f, 0.63f, 0.63f);
                Utils.SetGrey(mTrBk, true);
            }
            else
            {
                mLabGold.color = Color.white;
                mLabGold.effectStyle = UILabel.Effect.OutlineShadow;
                mLabExp.color = Color.white;
                mLabExp.effectStyle = UILabel.Effect.OutlineShadow;
                mLabName.color = new Color(0.23f, 0.16f, 0.11f);
                Utils.SetGrey(mTrBk, false);
            }
        }
    }

    public void RefreshSelect()
    {
        // The marker shows only when a predicate is set and it returns true for this row's data.
        Utils.SetActive(mTrSelect, funSelect != null && funSelect(nowHangUpInfo));
    }

    public void OnClickSelect()
    {
        AudioSourceManager.Instance.PlaySound("click", false);
        if (actionSelectClick != null)
        {
            actionSelectClick(nowHangUpInfo);
        }
    }
}

/// <summary>
/// Row for one HangUpAwardInfo. Combat entries show a countdown and a cycling suffix that Update
/// refreshes; other entries hide the time label.
/// </summary>
public class HangUpRewardItemUI : MonoBehaviour
{
    [SerializeField]
    UILabel mLabNum;
    [SerializeField]
    UILabel mLabInfo;
    [SerializeField]
    UILabel mLabTime;


    protected HangUpAwardInfo nowAwardInfo;

    public Transform tr;

    /// <summary>
    /// mFlagCount indexes GameUtils.timeFlag and cycles through 0 to 2. mLastTime holds the
    /// realtimeSinceStartup value of its last advance.
    /// </summary>
    private int mFlagCount = 0;
    private float mLastTime = 0.0f;


    void Awake()
    {
        tr = transform;
    }

    public void SetHangUpAwardInfo(HangUpAwardInfo _info)
    {
        nowAwardInfo = _info;
        if (nowAwardInfo != null)
        {
            mLabNum.text = LanguageManager.Instance.GetLanguage(124, nowAwardInfo.index.ToString());
            mLabInfo.text = nowAwardInfo.info;
            if (!nowAwardInfo.isCombat)
            {
                Utils.SetActive(mLabTime, false);
            }
            else
            {
                // The text is cleared here and filled by Update on the next frame.
                mLabTime.text = "";
                Utils.SetActive(mLabTime, true);
            }
        }
    }

    void Update()
    {
        HangUpAwardInfo info = nowAwardInfo;
        if (info != null)
        {
            if (!info.isCombat)
                return;
            // cd is truncated to an int, so 4.9 seconds shows as 4s.
            mLabTime.text = ((int)info.cd).ToString() + "s";
            // Every half second of real time the suffix index advances 1, 2, 0, 1 and so on. On a
            // fresh row the first advance goes to 1, not 0, because the increment comes before
            // use. Using realtimeSinceStartup keeps the cycle running even when timeScale is 0.
            if (Time.realtimeSinceStartup - mLastTime > 0.5f)
            {
                mLastTime = Time.realtimeSinceStartup;
                ++mFlagCount;
                if (mFlagCount >= 3)
                {
                    mFlagCount = 0;
                }
                mLabInfo.text = info.info + GameUtils.timeFlag[mFlagCount];
            }
        }
    }

    /// <summary>
    /// Returns the info label's height plus 30, so the value follows the text set by
    /// SetHangUpAwardInfo and Update.
    /// </summary>
    public float GetHeight()
    {
        return mLabInfo.height + 30;
    }

}

/// <summary>
/// Scroll row for one settlement item: an icon, a rarity frame chosen from the item's quality, and
/// a count shown only when it is above 1.
/// </summary>
public class HangUpSettlementItemUI : BetterScrollObject
{
    [SerializeField]
    UILabel mLabNum;
    [SerializeField]
    UISprite mSprIcon;
    [SerializeField]
    UISprite mSprRare;

    public HangUpSettlementItemInfo nowItemInfo
    {
        get
        {
            return Data as HangUpSettlementItemInfo;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    protected void RefreshUI()
    {
        HangUpSettlementItemInfo info = nowItemInfo;
        if (info != null) 
        {
            mSprIcon.spriteName = info.itemInfo.icon;
            mLabNum.text = info.count > 1 ? info.count.ToString() : "";
            mSprRare.spriteName = Utils.GetSpriteNameOfFrameByItemType(info.itemInfo.quality);
        }
    }

    public void OnClickInfo()
    {
        AudioSourceManager.Instance.PlaySound("click", false);
        HangUpSettlementItemInfo info = nowItemInfo;
        // Only entries whose itemInfo is an ItemInfo open the detail window; other kinds only play
        // the click sound.
        if(info != null && info.itemInfo != null && info.itemInfo is ItemInfo)
        {
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail((ItemInfo)info.itemInfo, ItemDetailOpenFrom.justTips);
        }

    }
}

public class HangUpWindow : MyWindow
{
    [SerializeField]
    BetterScrollView mScroll;
    [SerializeField]
    UILabel mLabLeftCount;
    [SerializeField]
    UILabel mLabTripleCount;
    [SerializeField]
    UILabel mLabLevel;
    [SerializeField]
    UIGrid mGird;

    /// <summary>
    /// Pool of reward icons under mGird. RefreshHangUp reuses, creates and hides entries but never
    /// destroys them.
    /// </summary>
    List<FinalItemUI> mListFinalItemUI = new List<FinalItemUI>();

    /// <summary>
    /// The selected entry. Each row's funSelect compares against it by reference.
    /// </summary>
    HangUpInfo mHangUpInfo;

    List<HangUpItemUI> mListHangUpItemUI = new List<HangUpItemUI>();

    protected override void OnInitWindow()
    {
        // Runs after the scroll view builds its rows. The list is cleared first so a rebuild does
        // not keep stale rows that would still receive RefreshSelect. Rows that are not
        // HangUpItemUI are skipped.
        mScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            mListHangUpItemUI.Clear();
            for (int i = 0; i < _list.size; ++i )
            {
                HangUpItemUI item = _list[i] as HangUpItemUI;
                if(item != null)
                {
                    item.actionSelectClick = OnClickHangUpInfo;
                    item.funSelect = delegate (HangUpInfo a)
                    {
                        return a == mHangUpInfo;
                    };
                    mListHangUpItemUI.Add(item);
                }
            }
        };
    }

    protected void OnClickHangUpInfo(HangUpInfo _info)
    {
        // A locked entry only shows a notice with its opening level and leaves the selection
        // unchanged.
        if (!_info.isOpen)
        {
            GameNotice.ShowNotcie(55, _info.openLevel.ToString());
            return;
        }
        // Clicking the entry that is already selected does nothing, so the hang-up is not
        // restarted.
        if (mHangUpInfo != _info)
        {
            mHangUpInfo = _info;
            HangUpManager.GetInst().StartHangUp(mHangUpInfo);

            for (int i = 0; i < mListHangUpItemUI.Count; ++i)
            {
                mListHangUpItemUI[i].RefreshSelect();
            }
            RefreshHangUp();
        }
    }

    protected override void OnOpenWindow()
    {
        List<HangUpInfo> listHangUpInfo = HangUpManager.GetInst().GetHangUpInfoList();

        // Scans from the end for the entry whose configID equals lastHangUpID; if none matches,
        // the i == 0 test picks the first entry. For example, with IDs 5, 6, 7 and lastHangUpID 6
        // it stops at index 1; with lastHangUpID 9 it falls through to index 0.
        for (int i = listHangUpInfo.Count - 1; i >= 0; --i)
        {
            if(HangUpManager.GetInst().lastHangUpID == listHangUpInfo[i].configID || i == 0)
            {
                mHangUpInfo = listHangUpInfo[i];
                break;
            }
        }

        mScroll.ClearData();
        mScroll.AddItemList(listHangUpInfo);

        mScroll.MoveTo(mHangUpInfo);

        HangUpManager.GetInst().StartHangUp(mHangUpInfo);

        RefreshHangUp();
    }

    protected override void OnCloseWindow()
    {
    }


    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        // This is a single delegate slot, so assigning it replaces any earlier handler.
        // OnUnRegisterEvent sets it back to null.
        HangUpManager.GetInst().actionNewTurn = RefreshHangUp;
    }

    protected override void OnUnRegisterEvent()
    {
        base.OnUnRegisterEvent();
        HangUpManager.GetInst().actionNewTurn = null;
        // Leaving the window also stops the running hang-up.
        HangUpManager.GetInst().ClearHangUp();
    }

    protected void RefreshHangUp()
    {
        mLabTripleCount.text = PlayerInfo.instance.hangUpTripleCount.ToString();
        mLabLeftCount.text = HangUpManager.GetInst().leftHangUpCount.ToString();

        // Only equipment rewards reach the icon grid. Each one is rebuilt from its configId as a
        // new EquipItemInfo, and ClearEquipInfo is called on it before display.
        List<IComonIconInfo> listRewardIcon = mHangUpInfo.reward.GetAwardItemList();
        List<IComonIconInfo> listRewardEquip = new List<IComonIconInfo>();
        for (int i = 0; i < listRewardIcon.Count; ++i)
        {
            if(listRewardIcon[i].commonType == ComonIconInfoType.equip)
            {
                EquipItemInfo equipInfo = (EquipItemInfo)ItemInfo.NewItemInfo((((EquipItemInfo)listRewardIcon[i]).configId), 1, 1);
                equipInfo.ClearEquipInfo();
                listRewardEquip.Add(equipInfo);
            }
        }
        // The level label reflects only the first equipment reward; with no equipment it is blank.
        if(listRewardEquip.Count > 0)
        {
            mLabLevel.text = GameUtils.GetWeaponProficiencyName(((EquipItemInfo)listRewardEquip[0]).level);
        }
        else
        {
            mLabLevel.text = "";
        }
        for (int i = 0; i < listRewardEquip.Count; ++i)
        {
            FinalItemUI itemUI = null;
            // Pooling example: with 3 rewards and 5 pooled icons, indexes 0 to 2 are reused and
            // shown, and the next loop hides 3 and 4. With 6 rewards, a sixth icon is loaded,
            // scaled to 0.8 and parented under the grid.
            if (i < mListFinalItemUI.Count)
            {
                itemUI = mListFinalItemUI[i];
                itemUI.gameObject.SetActive(true);
            }
            else
            {
                GameObject item = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
                item.transform.localScale = Vector3.one * 0.8f;
                Utils.SetTransParent(item, mGird.transform);
                itemUI = item.GetComponent<FinalItemUI>();
                mListFinalItemUI.Add(itemUI);
            }
            itemUI.SetFinalItemUI(listRewardEquip[i]);
        }

        for (int i = listRewardEquip.Count; i < mListFinalItemUI.Count; ++i)
        {
            mListFinalItemUI[i].gameObject.SetActive(false);
        }

        // Runs after icons are added, shown or hidden, so the grid layout matches the new set.
        mGird.Reposition();
    }

    public void OnClickOver()
    {
        UIManager.Instance.CloseWindow<HangUpWindow>();
    }

    public void OnClickTriple()
    {
        // The dialog gets the price and the count as text arguments. The balance is checked only
        // on confirm: if money is short, a notice shows and nothing changes; otherwise
        // protectHangUpBuyMoney is deducted and protectHangUpBuyCount is added.
        GameNotice.ShowConfrimWindow(56, (object a)=> {
            if (IapManager.GetInst().money < GameParamData.Instance.protectHangUpBuyMoney)
            {
                GameNotice.ShowNotcie(20);
                return;
            }
            IapManager.GetInst().money -= GameParamData.Instance.protectHangUpBuyMoney;
            PlayerInfo.instance.hangUpTripleCount += GameParamData.Instance.protectHangUpBuyCount;
        }, null, null, GameParamData.Instance.protectHangUpBuyMoney.ToString(), GameParamData.Instance.protectHangUpBuyCount.ToString());
    }

    /// <summary>
    /// Keeps the triple-count label current when PlayerInfo reports a HangUpTripleCount change;
    /// other property changes are ignored.
    /// </summary>
    void OnPlayerAttrChange(System.EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> target = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (target == null)
        {
            return;
        }

        PropertyName changeType = target.param2.propertyName;

        switch (changeType)
        {
            case PropertyName.HangUpTripleCount:
                {
                    mLabTripleCount.text = PlayerInfo.instance.hangUpTripleCount.ToString();
                }
                break;
        }
    }

    public void OnClickSheZhi()
    {
        UIManager.Instance.OpenWindow<AotoSellEquipWindow>();
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(110, 111);
    }

}
