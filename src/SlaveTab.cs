/*
 * Drives a tab that lists the player's slaves in a scroll view and shows details of one selected
 * slave, held in the static curSlaveInfo, across three pages: info, ability and attribute. OnInit
 * wires the list items, page buttons and operation buttons, then builds each page's widgets.
 * RefreshUI is the main path: RefreshSlave rebuilds the list and checks the selection, page roots
 * are shown or hidden, then RefreshCurPageInfo fills the visible page and RefreshOpPage rebuilds
 * the action buttons. Clicks change the selection or page, and registered game events redraw only
 * the affected parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlaveTab : UITabBase
{
    [SerializeField]
    private BetterScrollView mScroll;
    [SerializeField]
    private UILabel mLabCount;
    [SerializeField]
    private UIGrid mGridOp;
    [SerializeField]
    private Transform mTrEmpty;
    [SerializeField]
    private Transform mTrSlaveTeam;

    /// <summary>
    /// Page buttons handed to CommonPageCtrl, which reports clicks to OnClickChangePage.
    /// </summary>
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();

    /// <summary>
    /// Selected slave, kept static so every instance and outside code share it; RefreshSlave
    /// replaces it when it is gone or null, and OnCloseTab clears it.
    /// </summary>
    public static SlaveInfo curSlaveInfo;

    /// <summary>
    /// One entry per SlaveTabPage value, mapped to the child of "page" with the same name; a value
    /// is null when no such child exists.
    /// </summary>
    protected Dictionary<SlaveTabPage, Transform> mDicTrPage = new Dictionary<SlaveTabPage, Transform>();

    /// <summary>
    /// Starts at the enum's zero value and only changes through ChangePage.
    /// </summary>
    private SlaveTabPage mSlaveTabPage;
    private CommonPageCtrl<SlaveTabPage> mCommonPageCtrl;

    /// <summary>
    /// Rebuilt from the scroll view's objects on every scroll init; used to redraw items or their
    /// selection without rebuilding the list.
    /// </summary>
    protected List<SlaveManageItemUI> mListSlaveItemUI = new List<SlaveManageItemUI>();
    /// <summary>
    /// Filled once in OnInit from the children "op0", "op1", … of the op grid; RefreshOpPage
    /// assigns operations to them in order.
    /// </summary>
    protected List<SlaveOpBtn> mListSlaveOpBtn = new List<SlaveOpBtn>();

    protected override void OnInit()
    {
        // The scroll view recreates its item objects, so the stale list is cleared and every new
        // item's click is routed to OnClickSlave.
        mScroll.OnScrollInitFinish = (_list) =>
        {
            mListSlaveItemUI.Clear();
            foreach (BetterScrollObject obj in _list)
            {
                SlaveManageItemUI slaveItem = obj as SlaveManageItemUI;
                slaveItem.actionClickSlave = new System.Action<SlaveInfo>(OnClickSlave);
                mListSlaveItemUI.Add(slaveItem);
            }    
        };

        // Each page root is looked up under "page" by the enum value's name, so renaming an enum
        // value needs a matching child name.
        Transform pagetr = transform.Find("page");
        mCommonPageCtrl = new CommonPageCtrl<SlaveTabPage>(mListCommonPageBtn, OnClickChangePage);
        foreach (SlaveTabPage pageEnum in Enum.GetValues(typeof(SlaveTabPage)))
        {
            mDicTrPage.Add(pageEnum, pagetr.Find(pageEnum.ToString()));
        }

        // Has no loop condition: it stops at the first missing index, so with op0, op1 and op3
        // present only op0 and op1 become buttons.
        for (var i = 0; ; ++i)
        {
            Transform opTr = mGridOp.transform.Find("op"+i);
            if (opTr == null)
                break;

            SlaveOpBtn opBtn = new SlaveOpBtn(opTr);
            opBtn.actionClickOp = OnClickSlaveOpType;
            mListSlaveOpBtn.Add(opBtn);
        }

        // 基础面板
        InitInfo();
        // 特性面板
        InitAbility();
        InitAttribute();
    }

    protected override void OnOpenTab()
    {
        // Resets the scroll to its start after the data is rebuilt, so reopening the tab does not
        // keep the old offset.
        RefreshUI();
        mScroll.ResetPosition();
    }

    protected override void OnCloseTab()
    {
        // Clearing the selection and the cached preview makes the next open choose the first slave
        // and reload its model.
        curSlaveInfo = null;
        mPreviewSlaveInfo = null;
        mPreview.Recycle();
    }

    protected override void OnRegisterEvent()
    {
        // Add and remove use different handlers: an added slave only refreshes the list, while a
        // removal may have removed the selected slave.
        RegisterEvent(GeneratorType.SlaveAdd, OnSlaveChange);
        RegisterEvent(GeneratorType.SlaveRemove, OnRemoveSlave);
        RegisterEvent(GeneratorType.SlaveUpgrade, OnSlaveUpgrade);

        RegisterEvent(GeneratorType.SlaveAttribute, OnSlaveAttribute);
        RegisterEvent(GeneratorType.SlavePointChange, OnSlavePointChange);
        RegisterEvent(GeneratorType.SlaveGrowAdd, OnSlaveGrowAdd);

        RegisterEvent(GeneratorType.SlaveBattleChange, OnSlaveBattleChange);

        RegisterEvent(GeneratorType.ActorProperty, OnActorPropertyChange);

        RegisterEvent(GeneratorType.AbilityExpAdd, OnAbilityExpAdd);
        RegisterEvent(GeneratorType.SlaveNameChange, OnSlavenNameChange);

        RegisterEvent(GeneratorType.SlaveEatBookSucess, OnSlaveEatBookSucess);
        RegisterEvent(GeneratorType.SlaveWashSucess, OnSlaveWashSucess);

        RegisterEvent(GeneratorType.SlaveFlagChange, OnSlaveFlagChange);
    }

    /// <summary>
    /// Reloads the list from PlayerInfo and sets the count label as "owned/max", e.g. "3/10". It
    /// then checks the selection: a slave no longer owned is dropped and, when nothing is selected,
    /// the first slave in the list is picked. It touches no page content, so callers that need the
    /// pages redrawn must call RefreshCurPageInfo or RefreshUI afterwards.
    /// </summary>
    protected void RefreshSlave()
    {
        List<SlaveInfo> listInfo = PlayerInfo.instance.GetSlaveInfoList();
        mScroll.ClearData();
        mScroll.AddItemList<SlaveInfo>(listInfo);
        Utils.SetActive(mTrEmpty, listInfo.Count <= 0);
        mLabCount.text = PlayerInfo.instance.slaveCount + "/" + PlayerInfo.instance.GetMaxSlaveCount();

        if(curSlaveInfo != null && !PlayerInfo.instance.HasSlaveInfo(curSlaveInfo))
        {
            curSlaveInfo = null;
        }

        if (curSlaveInfo == null && listInfo.Count > 0)
        {
            curSlaveInfo = listInfo[0];
        }

        // The team entry appears only once highestFloor reaches 6.
        Utils.SetActive(mTrSlaveTeam, PlayerInfo.instance.highestFloor >= 6);
    }

    /// <summary>
    /// Slave whose model is now in the preview; comparing against it avoids reloading the model on
    /// every refresh, and clearing it forces a reload.
    /// </summary>
    SlaveInfo mPreviewSlaveInfo;
    protected void RefreshPreview()
    {
        if (curSlaveInfo != null && mPreviewSlaveInfo != curSlaveInfo)
        {
            mPreviewSlaveInfo = curSlaveInfo;
            mPreview.Recycle();
            mPreview.PreviewActor(curSlaveInfo.preview, curSlaveInfo.scale, null);
        }
    }

    /// <summary>
    /// RefreshSlave runs first so the selection is valid before pages are shown. With no slave
    /// every page root is hidden, and RefreshOpPage still runs so that all op buttons are hidden as
    /// well.
    /// </summary>
    protected void RefreshUI()
    {
        RefreshSlave();
        mCommonPageCtrl.SetSelect(mSlaveTabPage);
        if(curSlaveInfo == null)
        {
            foreach (var kv in mDicTrPage)
            {
                Utils.SetActive(kv.Value, false);
            }
            RefreshOpPage();
            return;
        }

        foreach (var kv in mDicTrPage)
        {
            // Skips pages whose root was not found in OnInit.
            if (kv.Value != null)
            {
                Utils.SetActive(kv.Value, kv.Key == mSlaveTabPage);
            }
        }

        RefreshCurPageInfo();
    }

    /// <summary>
    /// Redraws only the content of the current page plus the op buttons; page visibility is left to
    /// RefreshUI.
    /// </summary>
    protected void RefreshCurPageInfo()
    {
        switch (mSlaveTabPage)
        {
            case SlaveTabPage.info:
                RefreshInfo();
                break;
            case SlaveTabPage.ability:
                RefreshAbility();
                break;
            case SlaveTabPage.attribute:
                RefreshAttribute();
                break;
        }
        RefreshOpPage();
    }

    protected void OnSlaveChange(EventArgs _e)
    {
        // Events without a SlaveInfo payload are ignored.
        if (!(_e is EventArgs<SlaveInfo>))
            return;

        RefreshSlave();
    }

    /// <summary>
    /// Redraws only the list item that shows the selected slave, then the name label on the info
    /// page.
    /// </summary>
    protected void OnSlavenNameChange(EventArgs _e)
    {
        for(int i = 0; i < mListSlaveItemUI.Count; ++i)
        {
            if(mListSlaveItemUI[i].nowInfo == curSlaveInfo)
            {
                mListSlaveItemUI[i].RefreshUI();
            }
        }

        if(curSlaveInfo != null)
        {
            mLabSlaveName.text = curSlaveInfo.name;
        }
    }

    void OnSlaveBattleChange(EventArgs _e)
    {
        // Every list item is redrawn, whatever the event carries.
        for (int i = 0; i < mListSlaveItemUI.Count; ++i)
        {
            mListSlaveItemUI[i].RefreshUI();
        }
    }

    /// <summary>
    /// With no slaves left, the full RefreshUI hides all pages. Otherwise RefreshSlave may move the
    /// selection to the first slave when the removed one was selected, so page content and every
    /// item's highlight are redrawn after it.
    /// </summary>
    protected void OnRemoveSlave(EventArgs _e)
    {
        if (!(_e is EventArgs<SlaveInfo>))
            return;

        if (PlayerInfo.instance.slaveCount <= 0)
        {
            RefreshUI();
        }
        else
        {
            RefreshSlave();
            RefreshCurPageInfo();

            for (int i = 0; i < mListSlaveItemUI.Count; ++i)
            {
                mListSlaveItemUI[i].RefreshSelect();
            }
        }
    }

    /// <summary>
    /// Clicking the already selected slave does nothing; otherwise the content and highlights
    /// change without rebuilding the list.
    /// </summary>
    protected void OnClickSlave(SlaveInfo _info)
    {
        if (curSlaveInfo != _info)
        {
            curSlaveInfo = _info;
            RefreshCurPageInfo();

            for (int i = 0; i < mListSlaveItemUI.Count; ++i)
            {
                mListSlaveItemUI[i].RefreshSelect();
            }
        }
    }

    protected void OnClickChangePage(GameObject _go)
    {
        AudioSourceManager.Instance.PlaySound("page");
        // The page a button opens is stored as the UIEventListener parameter and cast back to
        // SlaveTabPage.
        SlaveTabPage pageType = (SlaveTabPage)_go.GetComponent<UIEventListener>().parameter;
        ChangePage(pageType);
    }

    /// <summary>
    /// Selecting the current page again is a no-op; otherwise RefreshUI redraws both visibility and
    /// content.
    /// </summary>
    protected void ChangePage(SlaveTabPage _page)
    {
        if (mSlaveTabPage != _page)
        {
            mSlaveTabPage = _page;
            RefreshUI();
        }
    }

    /// <summary>
    /// Payload is an actor and a flag. Only changes to the selected slave matter: labels and combat
    /// value are redrawn, and when the flag is false a floating notice lists each shown property
    /// with a non-zero change, e.g. attack +5 and defense 0 gives a single entry.
    /// </summary>
    private void OnActorPropertyChange(EventArgs _e)
    {
        EventArgs<ActorInfo, bool> param = _e as EventArgs<ActorInfo, bool>;
        if (param == null)
            return;

        if (param.param1 == curSlaveInfo)
        {
            if (curSlaveInfo != null)
                OnRefreshProperty();

            if (!param.param2)
            {
                List<AttributeNoticeNode> list = new List<AttributeNoticeNode>();
                foreach (PropertyType pt in GameUtils.showPropertyList)
                {
                    int changeValue = curSlaveInfo.GetPropertyChangeValue(pt);
                    if (changeValue != 0)
                    {
                        AttributeNoticeNode node = new AttributeNoticeNode(pt, changeValue);
                        list.Add(node);
                    }
                }

                if (list.Count > 0)
                {
                    UIManager.Instance.OpenWindow<FloatReminderWindow>(false).ShowPropertyType(list);
                }
            }
        }
    }

    #region Info
    /// <summary>
    /// Value label per main property, filled by InitInfo.
    /// </summary>
    protected Dictionary<PropertyType, UILabel> mDicPropertyText = new Dictionary<PropertyType, UILabel>();

    /// <summary>
    /// One growth row per main property, in the same order as GameUtils.mainPlayerPropertys.
    /// </summary>
    protected List<GrowUI> mListGrowUI = new List<GrowUI>();

    /// <summary>
    /// Builds the operations for the current page and hands them to the buttons in order. Info
    /// gives drop plus either up or levelup, depending on CanUp; ability gives eatbook from
    /// highestFloor 4; other pages and no selection give none. E.g. info with CanUp false gives
    /// [drop, levelup], so op0 is drop, op1 is levelup and the rest are hidden.
    /// </summary>
    void RefreshOpPage()
    {
        List<SlaveOpType> listOp = new List<SlaveOpType>();
        if (curSlaveInfo != null)
        {
            switch (mSlaveTabPage)
            {
                case SlaveTabPage.info:
                    listOp.Add(SlaveOpType.drop);
                    if (curSlaveInfo.CanUp())
                    {
                        listOp.Add(SlaveOpType.up);
                    }
                    else
                    {
                        listOp.Add(SlaveOpType.levelup);
                    }
                    break;
                case SlaveTabPage.ability:
                    if (PlayerInfo.instance.highestFloor >= 4)
                    {
                        listOp.Add(SlaveOpType.eatbook);
                    }
                    break;
                default:
                    break;
            }
        }

        // Extra operations beyond the number of buttons are not shown.
        for (int i = 0; (i < listOp.Count) && (i < mListSlaveOpBtn.Count); ++i)
        {
            Utils.SetActive(mListSlaveOpBtn[i].tran, true);
            mListSlaveOpBtn[i].SetOpType(listOp[i]);
        }

        for (int i = listOp.Count; i < mListSlaveOpBtn.Count; ++i)
        {
            Utils.SetActive(mListSlaveOpBtn[i].tran, false);
        }

        // Repositioning the grid closes the gaps left by hidden buttons.
        mGridOp.Reposition();
    }

    void OnClickSlaveOpType(SlaveOpType _type)
    {
        if (curSlaveInfo == null)
            return;

        switch (_type)
        {
            case SlaveOpType.drop:
                OnClickDrop();
                break;
            case SlaveOpType.levelup:
            // Both operations go to OnClickLevelUp, which checks CanUp itself to choose between
            // them.
            case SlaveOpType.up:
                OnClickLevelUp();
                break;
            case SlaveOpType.eatbook:
                OnClickEatBook();
                break;
        }
    }

    public void OnClickGoMap()
    {
        PlayerStage.ChangeStage("scene1a", new StageParam(0, 0));
    }

    public void OnClickTeamSlave()
    {
        // Blocked while in combat, showing a notice instead.
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotcie(171);
            return;
        }
        UIManager.Instance.OpenWindow<SlaveTeamWindow>(false);
    }
    #region Info

    [SerializeField]
    private UILabel mLabSlaveName;
    [SerializeField]
    private UILabel mLabSlaveType;
    [SerializeField]
    private UILabel mLabSlaveLevel;
    [SerializeField]
    private UISprite mSliderExp;
    [SerializeField]
    private UILabel mLabCombatVal;
    [SerializeField]
    private UILabel mLabFreePoint;
    [SerializeField]
    private PreviewCtrl mPreview;
    [SerializeField]
    private UILabel mLabBook;
    [SerializeField]
    private Transform mTrGrowEffect;
    [SerializeField]
    private Transform mTrCombin;
    [SerializeField]
    private UISprite mSprLock;

    /// <summary>
    /// For each main property, binds the label at "property/&lt;name&gt;/value" and the growth row
    /// at "grow/&lt;name&gt;" under the info page; these children must exist, or Find returns null
    /// and the lookup throws.
    /// </summary>
    protected void InitInfo()
    {
        Transform infotr = mDicTrPage[SlaveTabPage.info];
        Transform propertytr = infotr.Find("property");
        Transform growtr = infotr.Find("grow");
        Transform pointtr = infotr.Find("point");

        foreach (PropertyType pt in GameUtils.mainPlayerPropertys)
        {
            string strPt = pt.ToString();
            mDicPropertyText[pt] = propertytr.Find(strPt + "/value").GetComponent<UILabel>();

            var grow = new GrowUI(pt, growtr.Find(pt.ToString()));
            grow.actionAddGrow = OnClickAddSlaveGrow;
            grow.actionTips = OnClickSlaveTips;
            mListGrowUI.Add(grow);
        }

    }

    /// <summary>
    /// Draws the info page for the selected slave: preview model, name, level, exp bar, combat
    /// value, free points, growth-book count as "used/max", property labels, growth rows, the
    /// combine button and the lock icon.
    /// </summary>
    protected void RefreshInfo()
    {
        if (curSlaveInfo == null)
            return;

        RefreshPreview();

        mLabSlaveName.text = curSlaveInfo.name;
        mLabSlaveLevel.text = curSlaveInfo.level.ToString();
        // The cast makes this a float division: 30/120 gives 0.25, whereas integer division would
        // give 0.
        mSliderExp.fillAmount = (float)curSlaveInfo.exp / curSlaveInfo.maxExp;

        mLabCombatVal.text = curSlaveInfo.GetCombatValue() + "";
        mLabFreePoint.text = curSlaveInfo.freePoint.ToString();
        mLabBook.text = curSlaveInfo.growBook + "/" + curSlaveInfo.maxGrowBook;

        OnRefreshProperty();

        {
            AttributeProtectSet minSet = curSlaveInfo.minGrowSet;
            AttributeProtectSet maxSet = curSlaveInfo.maxGrowSet;

            for (int i = 0; i < mListGrowUI.Count; ++i)
            {
                int curValue = curSlaveInfo.growSet.GetAttributeValue(mListGrowUI[i].pty);
                int curMinValue = minSet.GetAttributeValue(mListGrowUI[i].pty);
                int curMaxValue = maxSet.GetAttributeValue(mListGrowUI[i].pty);

                // Growth values are stored in hundredths: 125 shows as "1.25", and against a
                // maximum of 200 the bar is 0.625 full.
                mListGrowUI[i].valueLab.text = (curValue / 100.0f).ToString("0.00");
                mListGrowUI[i].valueSlider.value = (float)curValue / curMaxValue;

                ((UISprite)mListGrowUI[i].valueSlider.foregroundWidget).spriteName = "slavegrow" + GameUtils.GetSlaveGrowQualityByRate(curValue, curMinValue, curMaxValue);

                // The add button shows only when the slave may still take a growth book for this
                // property and the bag holds that property's book.
                Utils.SetActive(mListGrowUI[i].addTr, curSlaveInfo.CanUseGrowBook(mListGrowUI[i].pty) && BagManager.GetInst().GetItemCount(GameUtils.GetSlaveGrowItemConfigID(mListGrowUI[i].pty)) > 0);
            }
        }

        Utils.SetActive(mTrCombin, curSlaveInfo.CanCombin());

        RefreshLockFlag();
    }

    /// <summary>
    /// Chooses between two sprites by isLock; only called when something is selected.
    /// </summary>
    void RefreshLockFlag()
    {
        if (curSlaveInfo != null)
        {
            mSprLock.spriteName = curSlaveInfo.isLock ? "suo1" : "suo2";
        }
    }

    /// <summary>
    /// Needs curSlaveInfo to be non-null; callers check this before calling.
    /// </summary>
    void OnRefreshProperty()
    {
        foreach (var kv in mDicPropertyText)
        {
            UpdateProperty(kv.Key, kv.Value);
        }

        mLabCombatVal.text = curSlaveInfo.GetCombatValue() + "";
    }

    /// <summary>
    /// Shows the base value plus the difference from the full total, colored: base 100 with total
    /// 120 gives "100 +20" in green, and total 90 gives "100 -10" in red, because a negative number
    /// already carries its minus sign.
    /// </summary>
    void UpdateProperty(PropertyType _property, UILabel _lab)
    {
        int baseValue = curSlaveInfo.GetProperty(_property, PropertyPart.basics);
        int changeValue = curSlaveInfo.GetProperty(_property, PropertyPart.all) - baseValue;

        if (changeValue > 0)
        {
            _lab.text = baseValue.ToString() + Utils.RichTextByColor(" +" + changeValue, Color.green);
        }
        else if (changeValue < 0)
        {
            _lab.text = baseValue.ToString() + Utils.RichTextByColor(" " + changeValue, Color.red);
        }
        else
        {
            _lab.text = baseValue.ToString();
        }
    }

    /// <summary>
    /// Locked slaves and slaves in battle cannot be dropped. Removal happens only in the confirm
    /// callback, which reads curSlaveInfo when it is confirmed, so it acts on whichever slave is
    /// selected at that moment.
    /// </summary>
    void OnClickDrop()
    {
        if (curSlaveInfo != null)
        {
            if (curSlaveInfo.isLock)
            {
                GameNotice.ShowNotcie(178);
                return;
            }

            if (curSlaveInfo.isBattle)
            {
                GameNotice.ShowNotcie(159, curSlaveInfo.name);
                return;
            }

            GameNotice.ShowConfrimWindow(19, (obj) =>
            {
                GameNotice.ShowNotcie(153, curSlaveInfo.name);
                PlayerInfo.instance.RemoveSlavleInfo(curSlaveInfo.id);
            },null, null, curSlaveInfo.name);
        }
    }

    /// <summary>
    /// Uses one growth book for the property only when its config exists and the bag removal
    /// succeeds; then growBook goes up by one and the book's protectValue is added to that
    /// property's growth.
    /// </summary>
    protected void OnClickAddSlaveGrow(PropertyType _type)
    {
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotcie(171);
            return;
        }
        if (curSlaveInfo != null && curSlaveInfo.CanUseGrowBook(_type))
        {
            int configID = GameUtils.GetSlaveGrowItemConfigID(_type);
            BagItemData bookData = LoaderManager.Instance.GetConfigData<BagItemData>(configID);
            if (bookData != null)
            {
                if (BagManager.GetInst().RemoveItemByConfigId(configID))
                {
                    curSlaveInfo.growBook++;
                    curSlaveInfo.AddGrowValue(_type, (int)bookData.protectValue);
                }
            }
        }
    }

    /// <summary>
    /// Shows the property's maximum growth, in hundredths, inside a localized text, e.g. 250 shows
    /// as "2.50"; only four property types have a text.
    /// </summary>
    protected void OnClickSlaveTips(PropertyType _type)
    {
        TextWindow textWindow = UIManager.Instance.OpenWindow<TextWindow>(false);

        int maxGrowValue = curSlaveInfo.maxGrowSet.GetAttributeValue(_type);

        switch (_type)
        {
            case PropertyType.MaxHp:
                {
                    textWindow.ShowTips(LanguageManager.Instance.GetLanguage(1150, (maxGrowValue / 100.0f).ToString("0.00")));
                }
                break;
            case PropertyType.MaxMp:
                {
                    textWindow.ShowTips(LanguageManager.Instance.GetLanguage(1151, (maxGrowValue / 100.0f).ToString("0.00")));
                }
                break;
            case PropertyType.PhysicalAttack:
                {
                    textWindow.ShowTips(LanguageManager.Instance.GetLanguage(1152, (maxGrowValue / 100.0f).ToString("0.00")));
                }
                break;
            case PropertyType.PhysicalDefense:
                {
                    textWindow.ShowTips(LanguageManager.Instance.GetLanguage(1153, (maxGrowValue / 100.0f).ToString("0.00")));
                }
                break;
        }
    }

    /// <summary>
    /// Checks run in order: combat, CanUp (which opens the upgrade window instead), max level, the
    /// player's slave level cap, and owned exp books. It then spends just enough books to fill the
    /// bar, capped by the books owned, and adds their exp directly.
    /// </summary>
    void OnClickLevelUp()
    {
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotcie(171);
            return;
        }
        if (curSlaveInfo == null)
            return;

        if(curSlaveInfo.CanUp())
        {
            UIManager.Instance.OpenWindow<SlaveUpWindow>(false).SetSlaveInfo(curSlaveInfo);
            return;
        }

        if (curSlaveInfo.isMaxLevel)
        {
            GameNotice.ShowNotcie(156);
            return;
        }

        if (curSlaveInfo.level >= PlayerInfo.instance.maxSlaveLevel)
        {
            GameNotice.ShowNotcie(168);
            return;
        }

        int expBookCount = BagManager.GetInst().GetItemCount(BagManager.slaveExpBook);
        if (expBookCount == 0)
        {
            GameNotice.ShowNotcie(155);
            return;
        }

        // E.g. need 250 with 100 exp per book: 2 books leave 50, so the count is rounded up to 3.
        // Owning only 2 spends 2 and adds 200; spending 3 adds 300, past the 250 needed.
        int needUseSlaveExp = curSlaveInfo.maxExp - curSlaveInfo.exp;
        BagItemData bookData = LoaderManager.Instance.GetConfigData<BagItemData>(BagManager.slaveExpBook);
        if (bookData != null)
        {
            // Clamping to at least 1 keeps the division and remainder below from dividing by zero
            // when protectValue is 0 or below 1.
            int unitValue = Mathf.Max(1, (int)bookData.protectValue);
            int useBookCount = needUseSlaveExp / unitValue;
            if ((needUseSlaveExp % unitValue) != 0)
                useBookCount++;
            // When exp already meets maxExp the count is 0 or less, and one book is still used.
            if (useBookCount <= 0)
                useBookCount = 1;
            if (useBookCount > expBookCount)
                useBookCount = expBookCount;

            if (BagManager.GetInst().RemoveItemByConfigId(BagManager.slaveExpBook, useBookCount))
            {
                curSlaveInfo.exp += unitValue * useBookCount;
            }
        }
    }

    public void OnClickAddPoint()
    {
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotcie(171);
            return;
        }
        if (curSlaveInfo != null)
        {
            UIManager.Instance.OpenWindow<AddPointWindow>(false).SetSlaveInfo(curSlaveInfo);
        }
    }

    public void OnClickLock()
    {
        if (curSlaveInfo != null)
        {
            // Toggles the lock flag and tells the player which state it now has.
            curSlaveInfo.isLock = !curSlaveInfo.isLock;
            GameNotice.ShowNotcie(curSlaveInfo.isLock ? 179 : 180);
        }
    }

    /// <summary>
    /// The money check runs inside the confirm callback, at confirm time rather than click time;
    /// the cost is deducted before the points are reset.
    /// </summary>
    public void OnClickResetPoint()
    {
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotcie(171);
            return;
        }
        if (curSlaveInfo != null)
        {
            GameNotice.ShowConfrimWindow(160, obj => {

                if (IapManager.GetInst().money < GameParamData.Instance.slaveResetPointCostMoney)
                {
                    GameNotice.ShowNotcie(20);
                    return;
                }

                IapManager.GetInst().money -= GameParamData.Instance.slaveResetPointCostMoney;
                curSlaveInfo.OnResetPoint();
            }, null, null, GameParamData.Instance.slaveResetPointCostMoney.ToString());
        }
    }
    #endregion
    #region Grow
    /// <summary>
    /// One growth row: value label, "bar" slider and "addexp" button, found by those child names.
    /// Clicking the button or the label passes the row's property to the callbacks InitInfo sets.
    /// </summary>
    protected class GrowUI
    {
        public PropertyType pty;
        public UILabel valueLab;
        public UISlider valueSlider;
        public Transform addTr;

        public System.Action<PropertyType> actionAddGrow;
        public System.Action<PropertyType> actionTips;

        public GrowUI(PropertyType _py, Transform _tr)
        {
            pty = _py;
            valueLab = _tr.Find("value").GetComponent<UILabel>();
            addTr = _tr.Find("addexp");
            valueSlider = _tr.Find("bar").GetComponent<UISlider>();

            UIEventListener.Get(addTr.gameObject).onClick = OnClickAddGrow;
            UIEventListener.Get(valueLab.gameObject).onClick = OnClickTips;
        }

        protected void OnClickAddGrow(GameObject _go)
        {
            if (actionAddGrow != null)
                actionAddGrow(pty);
        }

        protected void OnClickTips(GameObject _go)
        {
            if(actionTips != null)
            {
                actionTips(pty);
            }
        }
    }


    public void OnClickDetailAttribute()
    {
        if (curSlaveInfo != null)
        {
            UIManager.Instance.OpenWindow<SlaveAllPropertyWindow>(false).SetSlaveInfo(curSlaveInfo);
        }
    }

    /// <summary>
    /// Payload is the slave and the changed property; only the selected slave matters. Level
    /// redraws the page and that slave's list item, exp updates only the bar, and growth-book
    /// changes redraw the page.
    /// </summary>
    private void OnSlaveAttribute(EventArgs _e)
    {
        EventArgs<SlaveInfo, PropertyValueParam> param = _e as EventArgs<SlaveInfo, PropertyValueParam>;
        if (param == null || param.param1 != curSlaveInfo)
            return;

        switch (param.param2.propertyName)
        {
            case PropertyName.Level:
                // Real time is used so the throttle ignores timeScale; the effect and sound play
                // at most once per second, and need a loaded preview model.
                if (Time.realtimeSinceStartup - mbLevelUpEffectTime > 1.0f && mPreview != null && mPreview.thePreview != null)
                {
                    mbLevelUpEffectTime = Time.realtimeSinceStartup;
                    mPreview.thePreview.ShowEffect("Prefabs/Effect/Level");
                    AudioSourceManager.Instance.PlaySound("levelup");
                }
                RefreshCurPageInfo();

                for (int i = 0; i < mListSlaveItemUI.Count; ++i)
                {
                    if (mListSlaveItemUI[i].nowInfo == curSlaveInfo)
                    {
                        mListSlaveItemUI[i].RefreshUI();
                    }
                }
                break;
            case PropertyName.Exp:
                mSliderExp.fillAmount = (float)curSlaveInfo.exp / curSlaveInfo.maxExp;
                break;
            case PropertyName.GrowBook:
                RefreshCurPageInfo();
                break;
        }
    }

    void OnSlavePointChange(EventArgs _e)
    {
        // Redraws the current page, whatever the payload.
        RefreshCurPageInfo();
    }

    /// <summary>
    /// Payload is the slave, property and amount in hundredths, e.g. 15 is shown as "0.15". The UI
    /// effect is created on first use on mTrGrowEffect and reused after that.
    /// </summary>
    void OnSlaveGrowAdd(EventArgs _e)
    {
        EventArgs<SlaveInfo, PropertyType, int> param = _e as EventArgs<SlaveInfo, PropertyType, int>;
        if (param == null || param.param1 != curSlaveInfo)
            return;

        RefreshCurPageInfo();
        GameNotice.ShowNotcie(158, param.param1.name, Utils.GetPropertyCnName(param.param2), (param.param3 / 100.0f).ToString());

        if (mUIEffect == null)
            mUIEffect = GameUtils.GetUIEffect(mTrGrowEffect.gameObject, 100);

        GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_UIGrow");
        AudioSourceManager.Instance.PlaySound("growsuccess");
    }
    #endregion
    #region Magic
    /// <summary>
    /// The slave object stays the same after an upgrade, so the preview cache is cleared to make
    /// RefreshPreview reload the model; every list item is redrawn.
    /// </summary>
    protected void OnSlaveUpgrade(EventArgs _e)
    {
        EventArgs<SlaveInfo> param = _e as EventArgs<SlaveInfo>;
        if (param == null || param.param1 != curSlaveInfo)
            return;

        mPreviewSlaveInfo = null;

        RefreshCurPageInfo();

        for(int i = 0;i < mListSlaveItemUI.Count;++i)
        {
            mListSlaveItemUI[i].RefreshUI();
        }
    }

    /// <summary>
    /// Real time of the last level-up effect, starting at 0; OnSlaveAttribute compares it against
    /// the one-second gap.
    /// </summary>
    protected float mbLevelUpEffectTime;

    protected UIEffect mUIEffect;

    public void OnClickExp()
    {
        if(curSlaveInfo != null)
        {
            // The tip is shown only when maxExp is positive.
            if(curSlaveInfo.maxExp > 0)
            {
                UIManager.Instance.OpenWindow<TextWindow>(false).ShowTips(LanguageManager.Instance.GetLanguage(853, curSlaveInfo.exp.ToString(), curSlaveInfo.maxExp.ToString()));
            }
        }
    }


    public void OnClickChangeName()
    {
        if (curSlaveInfo != null)
        {
           // The callback sets the new name and closes the input window; it changes only the name
           // field here.
           UIManager.Instance.OpenWindow<NameInputWindow>(false).OnOpenName(NameInputType.player, curSlaveInfo.name, (string _name) =>
            {
                curSlaveInfo.name = _name;
                UIManager.Instance.CloseWindow<NameInputWindow>(false);
            });
        }
    }

    #endregion

    public void OnClickCombin()
    {
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotcie(171);
            return;
        }
        if (curSlaveInfo != null)
        {
            UIManager.Instance.OpenWindow<SlaveCombinWindow>(false).OpenCombin(curSlaveInfo);
        }
    }
    #endregion
    #region Ability

    [SerializeField]
    private  BetterScrollView mAbilitySlave;
    [SerializeField]
    private UILabel mLabAbilityName;
    [SerializeField]
    private UILabel mLabAbilityLevel;
    [SerializeField]
    private UILabel mLabAbilityExp;
    [SerializeField]
    private UILabel mLabAbilityDes;
    [SerializeField]
    private UISprite mSprAbilityIcon;
    [SerializeField]
    private Transform mTrAbilityAddExp;
    [SerializeField]
    private Transform mTrAbilityData;
    /// <summary>
    /// Fixed item outside the scroll that shows the slave's base ability; it is always first in
    /// mListSlaveAbilityItemUI, so selection redraws reach it too.
    /// </summary>
    [SerializeField]
    private SlaveAbilityItemUI mMainSlaveAbilityItemUI;

    /// <summary>
    /// Main item plus every scroll item, rebuilt on each scroll init.
    /// </summary>
    List<SlaveAbilityItemUI> mListSlaveAbilityItemUI = new List<SlaveAbilityItemUI>();

    /// <summary>
    /// Selected ability; RefreshAbility keeps it while the slave still has it.
    /// </summary>
    protected AbilityInfo mCurAbilityInfo;

    /// <summary>
    /// The main item and every scroll item share a predicate against mCurAbilityInfo, so highlights
    /// follow that field when RefreshSelect is called.
    /// </summary>
    protected void InitAbility()
    {
        mMainSlaveAbilityItemUI.actionClickAbility = OnClickAbility;
        mMainSlaveAbilityItemUI.funIsSelect = (AbilityInfo ainfo) =>
        {
            return ainfo == mCurAbilityInfo;
        };

        mAbilitySlave.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            mListSlaveAbilityItemUI.Clear();
            mListSlaveAbilityItemUI.Add(mMainSlaveAbilityItemUI);

            for (int i = 0; i < _list.size; ++i)
            {
                SlaveAbilityItemUI item = _list[i] as SlaveAbilityItemUI;
                // Objects that are not ability items are skipped.
                if (item == null)
                    continue;

                item.actionClickAbility = OnClickAbility;
                item.funIsSelect = (AbilityInfo ainfo) =>
                 {
                     return ainfo == mCurAbilityInfo;
                 };
                mListSlaveAbilityItemUI.Add(item);
            }
        };
    }

    /// <summary>
    /// Keeps the selected ability if the slave still has it, otherwise picks the first ability. The
    /// ability whose configId equals baseAbilityID goes to the main item and is taken out of the
    /// list before the rest fill the scroll, so it is not shown twice.
    /// </summary>
    protected void RefreshAbility()
    {
        if (curSlaveInfo == null)
            return;

        List<AbilityInfo> listAbility = curSlaveInfo.GetAbilityList();

        if (mCurAbilityInfo != null && !listAbility.Contains(mCurAbilityInfo))
        {
            mCurAbilityInfo = null;
        }

        if (mCurAbilityInfo == null && listAbility.Count > 0)
        {
            mCurAbilityInfo = listAbility[0];
        }

        {
            AbilityInfo ainfo = listAbility.Find((a) => a.configId == curSlaveInfo.baseAbilityID);
            if (ainfo != null)
            {
                mMainSlaveAbilityItemUI.SetData(1, ainfo);
                mMainSlaveAbilityItemUI.RefreshUI();
            }

            // When no base ability was found, ainfo is null and Remove changes nothing in a list
            // without null entries.
            listAbility.Remove(ainfo);
        }

        mAbilitySlave.ClearData();
        mAbilitySlave.AddItemList<AbilityInfo>(listAbility);
        mAbilitySlave.ResetPosition();

        OnRefreshCurAbility();
    }

    /// <summary>
    /// A maxed ability hides the add-exp button and shows "--" in place of exp.
    /// </summary>
    protected void OnRefreshCurAbility()
    {
        if (mCurAbilityInfo != null)
        {
            Utils.SetActive(mTrAbilityData, true);

            mLabAbilityName.text = mCurAbilityInfo.name;
            mSprAbilityIcon.spriteName = mCurAbilityInfo.icon;
            mLabAbilityLevel.text = mCurAbilityInfo.level + "/" + mCurAbilityInfo.maxLearnLevel;
            mLabAbilityDes.text = mCurAbilityInfo.GetDes(mCurAbilityInfo.sumLevel);

            if (mCurAbilityInfo.isMaxLearnLevel)
            {
                Utils.SetActive(mTrAbilityAddExp, false);
                mLabAbilityExp.text = "--";
            }
            else
            {
                Utils.SetActive(mTrAbilityAddExp, true);
                mLabAbilityExp.text = mCurAbilityInfo.exp + "/" + mCurAbilityInfo.maxExp;
            }
        }
        else
        {
            Utils.SetActive(mTrAbilityData, false);
        }
    }

    /// <summary>
    /// Selecting the same ability again does nothing; otherwise the details and every item's
    /// highlight are redrawn.
    /// </summary>
    protected void OnClickAbility(AbilityInfo _ability)
    {
        if (mCurAbilityInfo != _ability)
        {
            mCurAbilityInfo = _ability;
            OnRefreshCurAbility();

            for (int i = 0; i < mListSlaveAbilityItemUI.Count; ++i)
            {
                mListSlaveAbilityItemUI[i].RefreshSelect();
            }
        }
    }

    /// <summary>
    /// Each book of config 12 adds one exp point: the amount is the smaller of books owned and exp
    /// missing, e.g. 10 books and 30 missing spends 10. Exp is learned only if the bag removal
    /// succeeds, and with no books a notice is shown instead.
    /// </summary>
    public void OnClickAddAbilityExp()
    {
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotcie(171);
            return;
        }
        if (curSlaveInfo != null && mCurAbilityInfo != null)
        {
            if (mCurAbilityInfo.isMaxLearnLevel)
                return;

            int maxExp = mCurAbilityInfo.maxExp - mCurAbilityInfo.exp;
            if (maxExp <= 0)
                return;

            int curBookCount = BagManager.GetInst().GetItemCount(12);
            if (maxExp > 0)
            {
                int addValue = Mathf.Min(curBookCount, maxExp);
                if (addValue > 0)
                {
                    maxExp -= addValue;
                    if(BagManager.GetInst().RemoveItemByConfigId(12, addValue))
                    {
                        curSlaveInfo.LearnAbility(mCurAbilityInfo.configId, addValue);
                    }
                }
            }

            if (curBookCount <= 0)
            {
                GameNotice.ShowNotcie(54);
            }
        }
    }

    /// <summary>
    /// Ignored unless the ability page is open and the event's ability is the selected one; then
    /// the details and every ability item are redrawn.
    /// </summary>
    void OnAbilityExpAdd(EventArgs _e)
    {
        if (mSlaveTabPage != SlaveTabPage.ability)
            return;

        EventArgs<AbilityInfo, int> param = _e as EventArgs<AbilityInfo, int>;
        if (param == null)
            return;

        if (param.param1 == mCurAbilityInfo)
        {
            OnRefreshCurAbility();

            for (int i = 0; i < mListSlaveAbilityItemUI.Count; ++i)
            {
                mListSlaveAbilityItemUI[i].RefreshUI();
            }
        }
    }

    void OnSlaveEatBookSucess(EventArgs _e)
    {
        // Rebuilds the whole ability page, whichever slave the event names.
        RefreshAbility();
    }

    private void OnSlaveWashSucess(EventArgs _e)
    {
        EventArgs<SlaveInfo> param = _e as EventArgs<SlaveInfo>;
        if (param == null || param.param1 != curSlaveInfo)
            return;

        RefreshCurPageInfo();
    }

    private void OnSlaveFlagChange(EventArgs _e)
    {
        // Only the lock icon changes; it always reflects the selected slave, whichever slave the
        // event names.
        RefreshLockFlag();
    }

    void OnClickEatBook()
    {
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotcie(171);
            return;
        }
        if (curSlaveInfo == null)
            return;

        // Blocked in combat or with no selection; the choice itself happens in the opened window.
        UIManager.Instance.OpenWindow<SlaveAbilityChooseWindow>(false).EatBook(curSlaveInfo);
    }

    #endregion

    #region Attribute
    [SerializeField]
    private UIGrid mGirdAttribute;
    [SerializeField]
    private UILabel mLabPrefixName;

    private Dictionary<PropertyType, PropertyUI> mDicAttribute = new Dictionary<PropertyType, PropertyUI>();

    /// <summary>
    /// Creates one PropertyUI prefab under the attribute grid for each magic property and keys it
    /// by that property for RefreshAttribute.
    /// </summary>
    protected void InitAttribute()
    {
        for (int n = 0; n < GameUtils.magicPropertys.Length; n++)
        {
            GameObject itemObject = LoaderManager.Instance.GetUIPrefab("PropertyUI", true);
            Utils.SetTransParent(itemObject, mGirdAttribute.transform);
            PropertyUI item = new PropertyUI(itemObject.transform);
            mDicAttribute[GameUtils.magicPropertys[n]] = item;
        }
    }

    /// <summary>
    /// Shows each magic property's full total (PropertyPart.all) and the slave's prefix text.
    /// </summary>
    protected void RefreshAttribute()
    {
        if (curSlaveInfo == null)
            return;

        Dictionary<PropertyType, PropertyUI>.Enumerator it = mDicAttribute.GetEnumerator();
        while(it.MoveNext())
        {
            it.Current.Value.SetProperty(it.Current.Key, curSlaveInfo.GetProperty(it.Current.Key, PropertyPart.all));
        }

        mLabPrefixName.text = curSlaveInfo.prefixStr;
    }
    #endregion
}
