/*
 * Lets the player pick an ability book from the bag and feed it to a SlaveInfo. EatBook stores the
 * slave and calls RefreshAbility, which fills the upper scroll with the slave's abilities and the
 * lower scroll with every slaveAbilityBook item, then redraws the detail panel for the selected
 * book (mBookItem) through RefreshCurAbility. The item UIs ask this window for selection, "already
 * owned" and effect state through callbacks installed in OnInitWindow. OnClickEat consumes one
 * book, and when the SlaveEatBookSucess event arrives, RefreshAbility runs again with the gained
 * ability so its item plays an effect. EatBook must come before any refresh, because mSlaveInfo is
 * dereferenced unchecked.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 魂兽技能选择界面
/// </summary>
public class SlaveAbilityChooseWindow : MyWindow
{
    [SerializeField]
    BetterScrollView mScroll;
    [SerializeField]
    BetterScrollView mBookScroll;
    [SerializeField]
    Transform mTrAbility;
    [SerializeField]
    Transform mTrEmpty;
    [SerializeField]
    UILabel mLabAbilityName;
    [SerializeField]
    UILabel mLabAbilityDes;
    [SerializeField]
    UISprite mSprAbilityIcon;

    SlaveInfo mSlaveInfo;
    protected ItemInfo mBookItem;
    protected AbilityInfo mAbilityInfo;
    protected AbilityInfo mShowEffectInfo;

    List<SlaveAbilityChooseItemUI> mListSlaveAbilityChooseItemUI = new List<SlaveAbilityChooseItemUI>();

    protected override void OnInitWindow()
    {
        // Runs once the ability scroll has built its item UIs. funShowEffect compares by reference
        // against mShowEffectInfo, so only the ability passed to RefreshAbility plays the effect.
        mScroll.OnScrollInitFinish = _list =>
         {
             for (int i = 0; i < _list.size; i++)
             {
                 SlaveAbilityItemUI ui = _list[i] as SlaveAbilityItemUI;
                 if (ui != null)
                 {
                     ui.actionClickAbility = OnClickAbility;
                     ui.funShowEffect = a => (a != null && a == mShowEffectInfo);
                 }
             }
         };
        mBookScroll.OnScrollInitFinish = _list =>
         {
             // The list is rebuilt each time this callback runs, so it holds only the current book
             // item UIs. OnClickChooseItem walks it to update selection marks.
             mListSlaveAbilityChooseItemUI.Clear();
             for (int i = 0; i < _list.size; i++)
             {
                 SlaveAbilityChooseItemUI ui = _list[i] as SlaveAbilityChooseItemUI;
                 if (ui != null)
                 {
                     ui.actionClickChoose = OnClickChooseItem;
                     ui.funIsSelect = a => (a != null && a == mBookItem);
                     // funIsFlag is true when the slave already has the book's skill, so owned
                     // books can be marked.
                     ui.funIsFlag = a => (a != null && mSlaveInfo !=null && mSlaveInfo.GetAbilityInfo(a.skillID)!=null);
                     mListSlaveAbilityChooseItemUI.Add(ui);
                 }
             }
         };
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.SlaveEatBookSucess, OnSlaveEatBookSucess);
    }

    public void EatBook(SlaveInfo _slave)
    {
        mSlaveInfo = _slave;
        RefreshAbility();
    }

    protected void RefreshAbility(AbilityInfo _showEffectInfo = null)
    {
        mShowEffectInfo = _showEffectInfo;
        // mSlaveInfo must already be set by EatBook; a null here throws.
        List<AbilityInfo> lab = mSlaveInfo.GetAbilityList();
        mScroll.ClearData();
        mScroll.AddItemList(lab);
        mScroll.ResetPosition();

        List<ItemInfo> allBook = BagManager.GetInst().GetItemsBySubType(ItemSubType.slaveAbilityBook);
        // Unowned books (key 0) sort before owned ones (key 1), and ties sort by ascending
        // skillID. For example, books with skillID 5 (owned), 7 and 3 end up ordered 3, 7, 5.
        allBook.Sort((a,b) => {
            int a1 = mSlaveInfo.GetAbilityInfo(a.skillID) == null ? 0 : 1;
            int a2 = mSlaveInfo.GetAbilityInfo(b.skillID) == null ? 0 : 1;
            if (a1 != a2) return a1.CompareTo(a2);
            return a.skillID.CompareTo(b.skillID);
        });

        // The previous selection is kept only if it is still in the bag list. After a book is
        // eaten it may be gone, and the selection is then cleared.
        if(!allBook.Contains(mBookItem))
        {
            mBookItem = null;
        }
        // With no selection, the first book is chosen. After the sort, that is the lowest-skillID
        // book the slave lacks, if one exists.
        if(mBookItem == null && allBook.Count > 0)
        {
            mBookItem = allBook[0];
        }
        mBookScroll.ClearData();
        mBookScroll.AddItemList(allBook);
        mBookScroll.ResetPosition();
        RefreshCurAbility();
    }
    protected void RefreshCurAbility()
    {
        // With no books at all, the empty prompt shows instead of the detail panel.
        if (mBookItem == null)
        {
            Utils.SetActive(mTrEmpty, true);
            Utils.SetActive(mTrAbility, false);
            return;
        }
        Utils.SetActive(mTrEmpty, false);
        Utils.SetActive(mTrAbility, true);
        // If NewAbilityInfo returns null, the labels keep their old text. OnClickEat then refuses
        // to act, because mAbilityInfo is null.
        mAbilityInfo = AbilityInfo.NewAbilityInfo(this.mBookItem.skillID);
        if (mAbilityInfo != null)
        {
            mLabAbilityName.text = mAbilityInfo.name;
            mLabAbilityDes.text = mAbilityInfo.abilityPropertyDes;
            mSprAbilityIcon.spriteName = mAbilityInfo.icon;
        }
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SlaveAbilityChooseWindow>(false);
    }

    protected void OnClickChooseItem(ItemInfo _item)
    {
        // Clicking the already-selected book does nothing. Otherwise the detail panel and every
        // book item's selection mark are redrawn.
        if(this.mBookItem != _item)
        {
            this.mBookItem = _item;
            RefreshCurAbility();
            for(int i = 0; i < mListSlaveAbilityChooseItemUI.Count; i ++)
            {
                mListSlaveAbilityChooseItemUI[i].RefreshSelect();
            }
        }
    }
    protected void OnClickAbility(AbilityInfo _abilityinfo)
    {
        if (_abilityinfo != null)
        {
            TipsWindow ui = UIManager.Instance.OpenWindow<TipsWindow>(false);
            string tittle = GameUtils.GetColorFormatString(_abilityinfo.name, GameUtils.GetAbilityQualityColor(_abilityinfo.level));
            ui.ShowTips(tittle, _abilityinfo.abilityPropertyDes);
        }
    }

    public void OnClickEat()
    {
        if (mSlaveInfo == null || mBookItem == null || mAbilityInfo == null) return;
        // A skill the slave already owns shows notice 175 and consumes no book.
        if(mSlaveInfo.GetAbilityInfo(mBookItem.skillID) != null)
        {
            GameNotice.ShowNotcie(175);//175,"您的魂兽已经拥有该技能"},
            return;
        }
        // Because of &&, EatAbilityBook runs only when removing one copy of the book returned
        // true. Notice 176 with the slave and ability names appears only when both calls succeed.
        if (BagManager.GetInst().RemoverItemCount(mBookItem.instatceId, 1, false)
            && mSlaveInfo.EatAbilityBook(this.mBookItem.skillID))
        {
            GameNotice.ShowNotcie(176, mSlaveInfo.name, mAbilityInfo.name);
        }        
    }

    void OnSlaveEatBookSucess(EventArgs _e)
    {
        // Events that do not carry a slave and ability pair are ignored. param2 is the ability
        // whose item should play the effect.
        EventArgs<SlaveInfo, AbilityInfo> evt = _e as EventArgs<SlaveInfo, AbilityInfo>;
        if (evt == null) return;
        RefreshAbility(evt.param2);
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>(false).ShowTips(861, 862);
    }
}
