/*
 * Drives a three-page journal tab (story, achievement, handbook) and the small list items of its
 * story page. A page-button controller calls OnClickChangePage, which goes through ChangePage to
 * RefreshUI; RefreshUI shows one page root and rebuilds that page's scroll lists. Each list's
 * OnScrollInitFinish callback caches the item UIs and gives them click delegates and a selection
 * test that reads the tab's current selection field, so selection is drawn from tab state. Viewing
 * an entry clears its isNew flag and redraws only the matching items. "New" events from outside
 * are acted on only while their own page is showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chapter row in the story page's chapter list; a null Data item is the trailing placeholder row
/// that stands for locked chapters.
/// </summary>
public class StoryChapterItemUI : BetterScrollObject
{
    /// <summary>
    /// Null when the row holds no data, which is how the placeholder row is told apart.
    /// </summary>
    public StoryChapterInfo nowInfo { get { return Data == null ? null : (StoryChapterInfo)Data; } }
    public Action<StoryChapterInfo> actionOnClickShowBtn;
    public Func<StoryChapterInfo, bool> funcSelectItem;
    public UILabel mLabName;
    public Transform mTrSelect;
    public Transform mTrNew;

    protected override void OnChange()
    {
        RefreshUI();
    }

    /// <summary>
    /// Null data shows fixed placeholder text with the new and select marks hidden. Otherwise the
    /// select mark follows funcSelectItem, which stays false until the owner sets it.
    /// </summary>
    public void RefreshUI()
    {
        StoryChapterInfo nowInfo = this.nowInfo;

        if (nowInfo != null)
        {
            mLabName.text = nowInfo.name;
            Utils.SetActive(mTrNew, nowInfo.hasNewStory);

            if (funcSelectItem != null && funcSelectItem(nowInfo))
                Utils.SetActive(mTrSelect, true);
            else
                Utils.SetActive(mTrSelect, false);
        }
        else
        {
            mLabName.text = "敬请期待";
            Utils.SetActive(mTrNew, false);
            Utils.SetActive(mTrSelect, false);
        }
    }

    /// <summary>
    /// The placeholder row ignores clicks, so a null chapter never reaches the handler.
    /// </summary>
    public void OnClickShowBtn()
    {
        StoryChapterInfo nowInfo = this.nowInfo;
        if (nowInfo == null)
            return;

        if (actionOnClickShowBtn != null)
            actionOnClickShowBtn(nowInfo);
    }
}

/// <summary>
/// Story entry row inside the selected chapter's story list.
/// </summary>
public class StoryNodeItemUI : BetterScrollObject
{
    public StoryInfo nowData { get { return Data == null ? null : Data as StoryInfo; } }
    public UILabel mLabName;
    public Transform mTrSelect;
    public Transform mTrNew;

    public Action<StoryNodeItemUI, StoryInfo> actionOnClickNodeItemUI;
    public Func<StoryInfo, bool> funIsSelect;

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        StoryInfo data = nowData;

        if (data != null)
        {
            // Stories not yet open show a fixed placeholder instead of their name.
            mLabName.text = data.hasOpen ? data.name : "？？？";

            if (funIsSelect != null && funIsSelect(data))
                Utils.SetActive(mTrSelect, true);
            else
                Utils.SetActive(mTrSelect, false);

            Utils.SetActive(mTrNew, data.isNew);
        }
    }

    /// <summary>
    /// Unopened stories cannot be selected. The item passes itself so the handler knows which row
    /// was clicked.
    /// </summary>
    public void OnClickNodeItemUI()
    {
        StoryInfo data = nowData;
        if (data == null || !data.hasOpen)
            return;

        if (actionOnClickNodeItemUI != null)
            actionOnClickNodeItemUI(this, nowData);
    }
}

/// <summary>
/// Tab window; the current page and the per-page selections live in fields here and persist between
/// refreshes.
/// </summary>
public class StoryTab : UITabBase
{
    #region Page
    [SerializeField] UIGrid mGridBtn;
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    /// <summary>
    /// Each page enum value maps to the child transform named after it plus "Page". An entry is
    /// null if that child is missing.
    /// </summary>
    Dictionary<StoryTabPage, Transform> mDicTranPage = new Dictionary<StoryTabPage, Transform>();
    StoryTabPage mCurStoryTabPage;
    CommonPageCtrl<StoryTabPage> mCommonPageCtrl;
    #endregion

    #region Story
    public UILabel mLabStoryPointInStoryTab;
    public BetterScrollView mScollStoryChapter;
    public BetterScrollView mScollStory;
    public UIPanel mStoryPanel;
    public UIScrollView mStroyScroll;
    List<StoryChapterItemUI> mListStoryChapItemUI = new List<StoryChapterItemUI>();
    List<StoryNodeItemUI> mListStoryNodeItemUI = new List<StoryNodeItemUI>();
    public UILabel mLabSelectedStoryName;
    public UILabel mLabSelectedStoryDes;
    public Property4 mStoryProperty4;
    public Transform mTrStoryAward;
    StoryChapterInfo mCurSelectedChapterInfo;
    StoryInfo mCurSelectedStoryInfo;
    #endregion

    #region Achievement
    public BetterScrollView mScrollAchievementType;
    public BetterScrollView mScrollAchievement;
    public UILabel mLabAchievementPoint;
    public UILabel mLabAchievementName;
    public UILabel mLabAchievementDes;
    public UILabel mLabAchievementAwardPoint;
    public UILabel mLabAchievementProcess;
    public UIGrid mGirdAchievement;
    public UISprite mSprAchievementFlag;
    public UIGif mGifAchievementNew;
    public Transform mTrAchievementHasGet;
    public Transform mTrGetAward;
    protected List<AchievementTypeUI> mListAchievementTypeUI = new List<AchievementTypeUI>();
    protected List<AchievementNodeUI> mListAchievementNodeUI = new List<AchievementNodeUI>();
    protected List<FinalItemUI> mListFinalItemUI = new List<FinalItemUI>();
    AchievementTypeInfo mAchievementTypeInfo;
    AchievementInfo mAchievementInfo;
    #endregion

    #region Handbook
    public BetterScrollView mScrollHandbook;
    public UILabel mLabHandbookName;
    public UILabel mLabHandbookDes1;
    public UILabel mLabHandbookDes2;
    public UILabel mLabCollectCount;
    public UIScrollView mScroll;
    public UIScrollView mDesScroll;
    protected List<HandbookNodeItemUI> mListHandbookUI = new List<HandbookNodeItemUI>();
    public PreviewCtrl preview;
    HandbookInfo mHandbookInfo;
    #endregion 

    /// <summary>
    /// Builds the page controller and the page-root map before any refresh uses them. Each Init
    /// method only wires scroll callbacks.
    /// </summary>
    protected override void OnInit()
    {
        mCommonPageCtrl = new CommonPageCtrl<StoryTabPage>(mListCommonPageBtn, OnClickChangePage);
        foreach (StoryTabPage value in Enum.GetValues(typeof(StoryTabPage)))
            mDicTranPage.Add(value, transform.Find(value + "Page"));

        OnInitStory();
        OnInitAchievement();
        OnInitHandbook();
    }

    /// <summary>
    /// Redraws the current page, then enables each page button only when that page is open for the
    /// player.
    /// </summary>
    protected override void OnOpenTab()
    {
        RefreshUI();

        foreach (StoryTabPage value in Enum.GetValues(typeof(StoryTabPage)))
        {
            bool isOpen = GameUtils.IsOpenStoryTabPage(value);
            mCommonPageCtrl.SetActive(value, isOpen);
        }
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.StoryNewUpdate, OnStoryNewUpdate);
        RegisterEvent(GeneratorType.AchievementNewUpdate, OnAchievementNewUpdate);
        RegisterEvent(GeneratorType.HandBookNewUpdate, OnHandBookNewUpdate);
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    protected override void OnCloseTab()
    {
        preview.Recycle();
    }

    /// <summary>
    /// Closed pages and the page already shown are ignored, so clicking the current button does not
    /// rebuild its lists.
    /// </summary>
    protected void ChangePage(StoryTabPage _page)
    {
        if (!GameUtils.IsOpenStoryTabPage(_page))
            return;

        if (mCurStoryTabPage != _page)
        {
            mCurStoryTabPage = _page;
            RefreshUI();
        }
    }

    /// <summary>
    /// Marks the selected button, hides every page root but the current one, and rebuilds only the
    /// current page's data.
    /// </summary>
    void RefreshUI()
    {
        mCommonPageCtrl.SetSelect(mCurStoryTabPage);

        foreach (var v in mDicTranPage)
        {
            if (v.Value == null)
                continue;

            Utils.SetActive(v.Value, v.Key == mCurStoryTabPage);
        }

        mGridBtn.Reposition();

        switch (mCurStoryTabPage)
        {
            case StoryTabPage.story:    OnRefreshChapterInfo();  break;
            case StoryTabPage.achievement: OnRefreshAchievementType(); break;
            case StoryTabPage.handbook: OnRefreshHandbook(); break;
        }
    }

    void OnClickChangePage(GameObject _go)
    {
        AudioSourceManager.Instance.PlaySound("page");
        // The page value comes from the button listener's parameter, so each button must carry its
        // StoryTabPage value there.
        StoryTabPage tab = (StoryTabPage)_go.GetComponent<UIEventListener>().parameter;
        ChangePage(tab);
    }

    /// <summary>
    /// Only achievement-point changes matter, and only while the achievement page shows the point
    /// label.
    /// </summary>
    void OnPlayerAttrChange(EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> e = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (e == null)
            return;

        PropertyName propType = e.param2.propertyName;
        if (propType == PropertyName.AchievementPoint)
        {
            if (mCurStoryTabPage == StoryTabPage.achievement)
                OnRefreshAchievementPoint();
        }
    }

    #region Story
    void OnInitStory()
    {
        // Runs when the chapter scroll view has created its item objects. The cache is rebuilt
        // from scratch so stale items are not kept.
        mScollStoryChapter.OnScrollInitFinish = (BetterList<BetterScrollObject> v) => {
            mListStoryChapItemUI.Clear();

            foreach (BetterScrollObject data in v)
            {
                StoryChapterItemUI ui = data as StoryChapterItemUI;
                ui.actionOnClickShowBtn = OnClickStoryChapterShowBtn;
                // Compares by reference against the tab's field at the time of each refresh, so
                // changing the field and refreshing moves the mark.
                ui.funcSelectItem = (StoryChapterInfo _a) => {
                    return mCurSelectedChapterInfo == _a;
                };

                mListStoryChapItemUI.Add(ui);
            }
        };

        mScollStory.OnScrollInitFinish = (BetterList<BetterScrollObject> v) => {
            mListStoryNodeItemUI.Clear();

            foreach (BetterScrollObject data in v)
            {
                StoryNodeItemUI ui = data as StoryNodeItemUI;
                ui.funIsSelect = (StoryInfo _a) => {
                    return mCurSelectedStoryInfo == _a;
                };
                ui.actionOnClickNodeItemUI = OnClickStoryNodeItem;

                mListStoryNodeItemUI.Add(ui);
            }
        };
    }

    /// <summary>
    /// Locked chapters are dropped and, when at least one was dropped, one null entry is appended
    /// as a placeholder row. Example: 5 chapters with 2 locked give 3 rows plus the placeholder, 4
    /// in all. The first row becomes the default selection; if every chapter is locked, that first
    /// row is the null placeholder, the selection stays null and OnRefreshStory stops early.
    /// </summary>
    void OnRefreshChapterInfo()
    {
        List<StoryChapterInfo> chapterList = StoryManager.GetInst().GetStoryChapterInfoList();
        int count = chapterList.Count;
        chapterList.RemoveAll((StoryChapterInfo a) => { return a.isLocked; });
        if (count > chapterList.Count)
            chapterList.Add(null);

        if (mCurSelectedChapterInfo == null && chapterList.Count > 0)
            mCurSelectedChapterInfo = chapterList[0];

        mScollStoryChapter.ClearData();
        mScollStoryChapter.AddItemList<StoryChapterInfo>(chapterList);
        mScollStoryChapter.ResetPosition();

        RefreshStoryPoint();
        OnRefreshStory();
    }

    /// <summary>
    /// Drops a story selection that belongs to another chapter, compared by chapter index against
    /// the chapter's configID, then defaults to the chapter's first story.
    /// </summary>
    void OnRefreshStory()
    {
        if (mCurSelectedChapterInfo == null)
            return;

        if (mCurSelectedStoryInfo != null)
        {
            if (mCurSelectedStoryInfo.chapterIdx != mCurSelectedChapterInfo.configID)
                mCurSelectedStoryInfo = null;
        }

        List<StoryInfo> storyList = mCurSelectedChapterInfo.storyinfoList;
        if (mCurSelectedStoryInfo == null && storyList.Count > 0)
            mCurSelectedStoryInfo = storyList[0];

        mScollStory.ClearData();
        mScollStory.AddItemList<StoryInfo>(storyList);
        mScollStory.ResetPosition();

        OnRefrestCurStory();
    }

    /// <summary>
    /// Fills the detail panel for the selected story and marks it seen.
    /// </summary>
    void OnRefrestCurStory()
    {
        if (mCurSelectedStoryInfo != null)
        {
            mLabSelectedStoryName.text = mCurSelectedStoryInfo.name;
            mLabSelectedStoryDes.text = mCurSelectedStoryInfo.GetDesStr();

            // A propertyId of 0 means no award, so the award block is hidden and the text panel
            // clips the full height.
            if (mCurSelectedStoryInfo.propertyId == 0)
            {
                Utils.SetActive(mTrStoryAward, false);
                mStoryPanel.baseClipRegion = new Vector4(0, 0, 268, 390);
            }
            else
            {
                Utils.SetActive(mTrStoryAward, true);
                PropertyData proData = LoaderManager.Instance.GetConfigData<PropertyData>(mCurSelectedStoryInfo.propertyId);
                if (proData != null)
                {
                    // Only the first entry of the attribute set is shown; the loop breaks after
                    // one pass.
                    var e = proData.attributeSet.GetEnumerator();
                    while (e.MoveNext())
                    {
                        int attr = e.Current.Key;
                        mStoryProperty4.RefreshProperty((PropertyType)attr, e.Current.Value);
                        break;
                    }
                }
                // With an award, the clip region is moved up 45 and shortened from 390 to 302,
                // leaving room for the award block.
                mStoryPanel.baseClipRegion = new Vector4(0, 45, 268, 302);
            }

            mStroyScroll.ResetPosition();

            // Viewing clears the new flag, and UpdateStoryNew redraws the chapter row and story
            // row that carried the mark.
            if (mCurSelectedStoryInfo.isNew)
            {
                mCurSelectedStoryInfo.isNew = false;
                UpdateStoryNew(mCurSelectedStoryInfo);
            }
        }
    }

    void RefreshStoryPoint()
    {
        mLabStoryPointInStoryTab.text = PlayerInfo.instance.storyPoint.ToString();
    }

    /// <summary>
    /// A chapter change rebuilds the whole chapter list, which also redraws every row's select mark
    /// and reloads the story list.
    /// </summary>
    void OnClickStoryChapterShowBtn(StoryChapterInfo _info)
    {
        if (mCurSelectedChapterInfo != _info)
        {
            mCurSelectedChapterInfo = _info;
            OnRefreshChapterInfo();
        }
    }

    /// <summary>
    /// Only the cached rows are redrawn here, and the story list is not rebuilt, so the scroll
    /// position is kept.
    /// </summary>
    void OnClickStoryNodeItem(StoryNodeItemUI ui, StoryInfo _info)
    {
        if (mCurSelectedStoryInfo != _info)
        {
            mCurSelectedStoryInfo = _info;
            for (int i = 0; i < mListStoryNodeItemUI.Count; i++)
                mListStoryNodeItemUI[i].RefreshUI();

            OnRefrestCurStory();
        }
    }

    void OnStoryNewUpdate(EventArgs _e)
    {
        if (mCurStoryTabPage != StoryTabPage.story)
            return;

        EventArgs<StoryInfo> e = _e as EventArgs<StoryInfo>;
        if (e != null)
            UpdateStoryNew(e.param1);
    }

    /// <summary>
    /// Chapter rows match by configID against the story's chapter index; story rows match by
    /// reference.
    /// </summary>
    void UpdateStoryNew(StoryInfo _info)
    {
        foreach (StoryChapterItemUI ui in mListStoryChapItemUI)
        {
            if (ui.nowInfo != null && ui.nowInfo.configID == _info.chapterIdx)
                ui.RefreshUI();
        }

        foreach (StoryNodeItemUI ui in mListStoryNodeItemUI)
        {
            if (ui.nowData != null && ui.nowData == _info)
                ui.RefreshUI();
        }
    }
    #endregion

    #region Achievement
    /// <summary>
    /// Same wiring as the story page: cache items, hand each item a click handler and a selection
    /// test that reads the tab's fields.
    /// </summary>
    void OnInitAchievement()
    {
        mScrollAchievementType.OnScrollInitFinish = (BetterList<BetterScrollObject> a) => {
            mListAchievementTypeUI.Clear();

            foreach (BetterScrollObject data in a)
            {
                AchievementTypeUI atui = data as AchievementTypeUI;
                atui.actionClickAchievementType = OnClickAchievementTypeUI;
                atui.funcSelectedItem = (AchievementTypeInfo _a) => {
                    return mAchievementTypeInfo == _a;
                };

                mListAchievementTypeUI.Add(atui);
            }
        };

        mScrollAchievement.OnScrollInitFinish = (BetterList<BetterScrollObject> v) => {
            mListAchievementNodeUI.Clear();

            foreach (BetterScrollObject data in v)
            {
                AchievementNodeUI anui = data as AchievementNodeUI;
                anui.actionClickAchievement = OnClickAchievementNodeUI;
                anui.funcSelectedItem = (AchievementInfo _a) => {
                    return mAchievementInfo == _a;
                };

                mListAchievementNodeUI.Add(anui);
            }
        };
    }

    /// <summary>
    /// Defaults the type selection to the first type, rebuilds the type list, then the achievements
    /// of that type and the point label.
    /// </summary>
    void OnRefreshAchievementType()
    {
        List<AchievementTypeInfo> atList = AchievementManager.GetInst().achievementTypeInfoList;
        if (mAchievementTypeInfo == null && atList.Count > 0)
            mAchievementTypeInfo = atList[0];

        mScrollAchievementType.ClearData();
        mScrollAchievementType.AddItemList<AchievementTypeInfo>(atList);
        mScrollAchievementType.ResetPosition();

        OnRefreshAchievementInfo();
        OnRefreshAchievementPoint();
    }

    void OnRefreshAchievementInfo()
    {
        if (mAchievementTypeInfo != null)
        {
            // A copy is filtered so removing the config 51009 entry, while isCSThreeOpen is false,
            // leaves the manager's list untouched.
            List<AchievementInfo> listTemp = new List<AchievementInfo>(mAchievementTypeInfo.achievementList);
            listTemp.RemoveAll((AchievementInfo a) => {
                return a.configID == 51009 && !MainGame.Instance.isCSThreeOpen;
            });

            //防止每次切换类型是都选中第一个子目标
            if ((mAchievementInfo == null || mAchievementInfo.achieveTypeConfig != mAchievementTypeInfo.configID) && listTemp.Count > 0)
                mAchievementInfo = listTemp[0];

            // Reads the selection kept in the tab's fields, so the current achievement stays
            // selected while its type is unchanged.
            mScrollAchievement.ClearData();
            mScrollAchievement.AddItemList<AchievementInfo>(listTemp);
            mScrollAchievement.ResetPosition();

            OnRefreshCurAchievement();
        }
    }

    /// <summary>
    /// Rebuilds the achievement list for the new type before redrawing type rows, so the select
    /// marks change only on a real switch.
    /// </summary>
    void OnClickAchievementTypeUI(AchievementTypeInfo _info)
    {
        if (mAchievementTypeInfo != _info)
        {
            mAchievementTypeInfo = _info;
            OnRefreshAchievementInfo();

            for (int i = 0; i < mListAchievementTypeUI.Count; i++)
                mListAchievementTypeUI[i].RefreshSelect();
        }
    }

    void OnClickAchievementNodeUI(AchievementInfo _info)
    {
        if (mAchievementInfo != _info)
        {
            mAchievementInfo = _info;
            OnRefreshCurAchievement();

            for (int i = 0; i < mListAchievementNodeUI.Count; i++)
                mListAchievementNodeUI[i].RefreshSelect();
        }
    }

    /// <summary>
    /// Shows the selected achievement's text, status marks, progress and reward icons.
    /// </summary>
    void OnRefreshCurAchievement()
    {
        if (mAchievementInfo == null)
            return;

        mLabAchievementName.text = mAchievementInfo.name;
        mLabAchievementDes.text = mAchievementInfo.desStr;

        // Progress reads as progress/condition, for example 3/10. Unfinished progress is wrapped
        // in NGUI color tags to tint it red.
        string strProcess = mAchievementInfo.progress + "/" + mAchievementInfo.conditionValue;

        if (!mAchievementInfo.hasFinish)
        {
            Utils.SetActive(mSprAchievementFlag, false);
            Utils.SetActive(mTrAchievementHasGet, false);
            Utils.SetActive(mGifAchievementNew, false);
            Utils.SetActive(mTrGetAward, false);

            strProcess = "[ff0000]" + strProcess + "[-]";
        }
        else
        {
            Utils.SetActive(mSprAchievementFlag, true);

            // The first view after finishing plays the new animation and clears isNew. Later views
            // show the already-got mark instead.
            if (mAchievementInfo.isNew)
            {
                Utils.SetActive(mTrAchievementHasGet, false);
                Utils.SetActive(mGifAchievementNew, true);
                mGifAchievementNew.Play(null);

                mAchievementInfo.isNew = false;
                UpdateAchievementNew(mAchievementInfo);
            }
            else
            {
                Utils.SetActive(mTrAchievementHasGet, true);
                Utils.SetActive(mGifAchievementNew, false);
            }

            // The get-award button shows only for finished achievements whose award has not been
            // taken.
            Utils.SetActive(mTrGetAward, !mAchievementInfo.hasAward);
        }

        mLabAchievementAwardPoint.text = LanguageManager.Instance.GetLanguage(109, mAchievementInfo.addAchievementPoint.ToString() );
        // Each label is stacked 10 units under the one above. Example: description at y -20 with
        // height 60 puts the award-point label at -90, and the progress label sits that label's
        // height plus 10 lower.
        Utils.SetLocalPositionY(mLabAchievementAwardPoint.cachedTransform, Utils.GetLocalPositionY(mLabAchievementDes.cachedTransform) - mLabAchievementDes.height - 10);

        mLabAchievementProcess.text = LanguageManager.Instance.GetLanguage(102, strProcess );
        Utils.SetLocalPositionY(mLabAchievementProcess.cachedTransform, Utils.GetLocalPositionY(mLabAchievementAwardPoint.cachedTransform) - mLabAchievementAwardPoint.height - 10);

        RewardInfo ri = RewardInfo.NewRewardInfo(mAchievementInfo.awardID);
        if (ri != null)
        {
            List<IComonIconInfo> items = ri.GetAwardItemList();
            // FinalItemUI objects are pooled: existing ones are reused, new ones are loaded from
            // the prefab only when the reward has more items than the pool. Example: pool of 3 and
            // 2 rewards reuses 2 and hides 1.
            for (int i = 0; i < items.Count; i++)
            {
                FinalItemUI ui = null;
                if (i < mListFinalItemUI.Count)
                {
                    ui = mListFinalItemUI[i];
                    ui.gameObject.SetActive(true);
                }
                else
                {
                    GameObject newItemObj = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
                    Utils.SetTransParent(newItemObj, mGirdAchievement.transform);

                    ui = newItemObj.GetComponent<FinalItemUI>();
                    mListFinalItemUI.Add(ui);
                }

                ui.SetFinalItemUI(items[i], true);
            }

            // Hides pooled items beyond the current reward count so leftovers from a larger reward
            // do not show.
            for (int i = items.Count; i < mListFinalItemUI.Count; i++)
                mListFinalItemUI[i].gameObject.SetActive(false);

            mGirdAchievement.Reposition();
        }
    }

    void OnRefreshAchievementPoint()
    {
        mLabAchievementPoint.text = AchievementManager.GetInst().achievementPoint.ToString();
    }

    void OnAchievementNewUpdate(EventArgs _e)
    {
        if (mCurStoryTabPage != StoryTabPage.achievement)
            return;

        EventArgs<AchievementInfo> e = _e as EventArgs<AchievementInfo>;
        if (e != null)
            UpdateAchievementNew(e.param1);
    }

    void UpdateAchievementNew(AchievementInfo _info)
    {
        foreach (AchievementTypeUI ui in mListAchievementTypeUI)
        {
            if (ui.nowInfo != null && ui.nowInfo.configID == _info.achieveTypeConfig)
                ui.RefreshUI();
        }

        foreach (AchievementNodeUI ui in mListAchievementNodeUI)
        {
            if (ui.nowInfo != null && ui.nowInfo == _info)
                ui.RefreshUI();
        }
    }

    /// <summary>
    /// Only a finished achievement whose award is not yet taken goes on to the call below.
    /// </summary>
    public void OnClickGetAchievementAward()
    {
        if (mAchievementInfo == null)
            return;

        if (mAchievementInfo.hasAward)
            return;

        if (!mAchievementInfo.hasFinish)
            return;

        // Calls the manager's claim-all method, then hides the button and refreshes the award
        // state of every cached achievement row, not just the selected one.
        AchievementManager.GetInst().GetAllAchievementAward();

        Utils.SetActive(mTrGetAward, false);

        for (int i = 0; i < mListAchievementNodeUI.Count; i++)
            mListAchievementNodeUI[i].RefreshAward();
    }
    #endregion

    #region Handbook
    void OnInitHandbook()
    {
        // Handbook item UIs are appended to the cache on each scroll init.
        mScrollHandbook.OnScrollInitFinish = (BetterList<BetterScrollObject> v) => {
            foreach (BetterScrollObject data in v)
            {
                HandbookNodeItemUI ui = data as HandbookNodeItemUI;
                ui.actionOnClickNodeItemUI = OnClickHandbookItemUI;
                ui.funcSelectedItem = (HandbookInfo _a) => {
                    return _a == mHandbookInfo;
                };

                mListHandbookUI.Add(ui);
            }
        };
    }

    /// <summary>
    /// Defaults to the first entry, rebuilds the list and the detail view, and shows the number of
    /// listed entries as the collect count.
    /// </summary>
    void OnRefreshHandbook()
    {
        List<HandbookInfo> hiList = HandbookManager.GetInst().GetHandbookInfoList();

        if (mHandbookInfo == null && hiList.Count > 0)
            mHandbookInfo = hiList[0];

        mScrollHandbook.ClearData();
        mScrollHandbook.AddItemList<HandbookInfo>(hiList);
        mScrollHandbook.ResetPosition();

        OnRefreshCurMob();

        mLabCollectCount.text = hiList.Count.ToString();
    }

    /// <summary>
    /// Recycles the previous model before showing the new one. OnCloseTab also recycles it, so no
    /// model stays behind when the tab closes.
    /// </summary>
    void OnRefreshCurMob()
    {
        if (mHandbookInfo == null)
            return;

        preview.Recycle();
        preview.PreviewActorWeapon(mHandbookInfo.ImagePath, mHandbookInfo.scale, mHandbookInfo.weaponPath);
        mLabHandbookDes1.text = mHandbookInfo.Description;
        mLabHandbookDes2.text = mHandbookInfo.Description2;
        mLabHandbookName.text = mHandbookInfo.MonsterName;

        mScroll.ResetPosition();
        mDesScroll.ResetPosition();

        // Viewing an entry clears its new flag and redraws the matching list items.
        if (mHandbookInfo.isNew)
        {
            mHandbookInfo.isNew = false;
            UpdateHandBookNew(mHandbookInfo);
        }
    }

    /// <summary>
    /// Select marks are redrawn only after a real change of entry.
    /// </summary>
    void OnClickHandbookItemUI(HandbookInfo info)
    {
        if (info != mHandbookInfo)
        {
            mHandbookInfo = info;
            OnRefreshCurMob();

            for (int i = 0; i < mListHandbookUI.Count; i++)
                mListHandbookUI[i].RefreshSelect();
        }
    }

    /// <summary>
    /// Ignored while another page is showing; that page redraws its items the next time RefreshUI
    /// rebuilds its list.
    /// </summary>
    void OnHandBookNewUpdate(EventArgs _e)
    {
        if (mCurStoryTabPage != StoryTabPage.handbook)
            return;

        EventArgs<HandbookInfo> e = _e as EventArgs<HandbookInfo>;
        if (e != null)
            UpdateHandBookNew(e.param1);
    }

    void UpdateHandBookNew(HandbookInfo _info)
    {
        foreach (HandbookNodeItemUI ui in mListHandbookUI)
        {
            if (ui.nowData != null && ui.nowData == _info)
                ui.RefreshUI();
        }
    }
    #endregion
}
