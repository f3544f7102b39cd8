/*
 * Shows one encounter as a dialog: title, info and button labels come from a GameNoticeData config
 * row, with fallback language strings when a field is empty. Gambling encounters also list their
 * rewards as pooled FinalItemUI entries in a grid. Bag events keep the info text current, because
 * the "not enough" suffix depends on mMeetInfo.IsEnough(). OK and Cancel report the choice to
 * HangUpManager and close the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeetWindow : MyWindow
{
    [SerializeField] private UILabel mLabTitle;
    [SerializeField] private UILabel mLabOk;
    [SerializeField] private UILabel mLabCancel;
    [SerializeField] private UILabel mLabInfo;
    [SerializeField] private UIGrid mGrid;
    [SerializeField] private UILabel mLabTips;

    private List<FinalItemUI> mListItem = new List<FinalItemUI>();

    /// <summary>
    /// Set by ShowMeet and read by the buttons and by GetFormatStr; while it is null, OK and Cancel
    /// do nothing.
    /// </summary>
    private MeetInfo mMeetInfo;
    private GameNoticeData mData;
    /// <summary>
    /// Shared by OnInitWindow, which registers the label rebuild, and OnItemChange, which fires it.
    /// </summary>
    private FrameAction mFrameAction = new FrameAction();

    protected override void OnInitWindow()
    {
        // Rebuilds the same info text as ShowMeet. The null checks skip the rebuild when a bag
        // event comes in before ShowMeet has run or after the config lookup has failed.
        mFrameAction.mianAction += (_action) =>
        {
            if (mMeetInfo != null && mData != null)
            {
                mLabInfo.text = GetFormatStr(mData.info) + (mMeetInfo.IsEnough() ? "" : LanguageManager.Instance.GetLanguage(889));
            }
        };
    }

    public void ShowMeet(MeetInfo _meet)
    {
        mMeetInfo = _meet;
        mData = LoaderManager.Instance.GetConfigData<GameNoticeData>(_meet.noticeID);
        // When no config row is found, mMeetInfo stays set but every label keeps its previous
        // text.
        if(mData == null) { return; }
        // Language string 889 is appended only when IsEnough() is false.
        mLabInfo.text = GetFormatStr(mData.info) + (_meet.IsEnough() ? "" : LanguageManager.Instance.GetLanguage(889));
        mLabTitle.text = string.IsNullOrEmpty(mData.titleStr) ? LanguageManager.Instance.GetLanguage(16) : mData.titleStr;
        mLabOk.text = string.IsNullOrEmpty(mData.okStr) ? LanguageManager.Instance.GetLanguage(17) : mData.okStr;
        mLabCancel.text = string.IsNullOrEmpty(mData.cancelStr) ? LanguageManager.Instance.GetLanguage(18) : mData.cancelStr;
        if (mMeetInfo.meetType == MeetType.gambling)
        {
            // Reward entries are pooled in mListItem. Existing entries are reused and shown, new
            // prefabs are added only past the pool size, and extra entries are hidden. For
            // example, 3 rewards with 5 pooled entries shows entries 0–2 and hides 3–4.
            List<IComonIconInfo> mListInfo = RewardInfo.NewRewardInfo(_meet.rewardId).GetAwardItemList();
            for (int i = 0; i < mListInfo.Count; i++)
            {
                FinalItemUI item = null;
                if (i < mListItem.Count)
                {
                    item = mListItem[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    GameObject temp = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
                    // The drag component is added only when the prefab is created, so reused
                    // entries do not gain a second copy.
                    temp.AddComponent<UIDragBetterScrollView>();
                    Utils.SetTransParent(temp, mGrid.transform);
                    temp.transform.localScale = Vector3.one * 0.9f;
                    item = temp.GetComponent<FinalItemUI>();
                    mListItem.Add(item);
                }
                item.SetFinalItemUI(mListInfo[i]);
            }
            for (int i = mListInfo.Count; i < mListItem.Count; i++)
            {
                mListItem[i].gameObject.SetActive(false);
            }
            mLabTips.text = LanguageManager.Instance.GetLanguage(167);
            // The gambling layout raises the info label and shrinks its font to make room for the
            // reward row; the other branch restores position 0 and size 20.
            Utils.SetLocalPositionY(mLabInfo.transform, 60);
            mLabInfo.fontSize = 19;
        }
        else
        {
            mLabTips.text = "";
            Utils.SetLocalPositionY(mLabInfo.transform, 0);
            mLabInfo.fontSize = 20;
            for (int i = 0; i < mListItem.Count; i++)
            {
                mListItem[i].gameObject.SetActive(false);
            }
        }
        // Runs after the entries are shown or hidden so the grid lays out only the active ones.
        mGrid.Reposition();
    }

    protected override void OnRegisterEvent()
    {
        // Adding, removing or changing any bag item can change IsEnough(), so each of these events
        // triggers the info rebuild.
        RegisterEvent(GeneratorType.BagItemProperty, OnItemChange);
        RegisterEvent(GeneratorType.BagAddItem, OnItemChange);
        RegisterEvent(GeneratorType.BagRemoveItem, OnItemChange);
    }
    protected void OnItemChange(EventArgs _e)
    {
        mFrameAction.FireAction();
    }


    public void OnClickOk()
    {
        if (mMeetInfo != null)
        {
            // true means accept and false means decline; the window closes only after the choice
            // has been passed on.
            HangUpManager.GetInst().OnChooseMeet(true);
            UIManager.Instance.CloseWindow<MeetWindow>();
        }
    }
    public void OnClickCancel()
    {
        if (mMeetInfo != null)
        {
            HangUpManager.GetInst().OnChooseMeet(false);
            UIManager.Instance.CloseWindow<MeetWindow>();
        }
    }
    public void OnClickMall()
    {
        AudioSourceManager.Instance.PlaySound("click");
        UIManager.Instance.OpenWindow<ShopWindow>().SetShowPage(ShopType.moneyShop);
    }

    /// <summary>
    /// Copies text outside braces as it is, and replaces each {key} with
    /// mMeetInfo.GetDataString(key). For example, "Win {gold} now" becomes "Win " +
    /// GetDataString("gold") + " now". It needs mMeetInfo to be set.
    /// </summary>
    protected string GetFormatStr(string _str)
    {
        string ans = "";
        string key = "";
        bool beginKey = false;
        for (int i = 0; i < _str.Length; i++)
        {
            if (_str[i] == '{')
            {
                beginKey = true;
                key = "";
                continue;
            }
            if (_str[i] == '}')
            {
                ans += mMeetInfo.GetDataString(key);
                beginKey = false;
                continue;
            }
            if (beginKey)
            {
                key += _str[i];
            }
            else
            {
                ans += _str[i];
            }
        }

        return ans;
    }
}
