/*
 * Lists challenge levels floor by floor. A column of floor buttons, one ChallengeOpUI each,
 * selects the floor, and a BetterScrollView is refilled with that floor's open levels. Opening the
 * window makes sure enough floor buttons exist, cloning the serialized template, then refreshes.
 * RefreshUI highlights the button whose layer equals mNowFloor and reloads the scroll. When the
 * scroll finishes creating its items, the init callback wires each item's click to
 * OnClickChallenge, which changes stage into the level's scene.
 */
using System.Collections.Generic;


/// <summary>
/// 竖炉界面
/// </summary>
public class ChallengeOpUI
{
    public UnityEngine.Transform tr;
    public int floorlayer;
    public System.Action<int> actionClickFloor;

    protected UISprite mSprBk;

    /// <summary>
    /// Wraps one floor button. Its label is language entry 105 formatted with the layer, and
    /// clicking it reports floorlayer through actionClickFloor.
    /// </summary>
    public ChallengeOpUI(UnityEngine.Transform _tr, int _layer)
    {
        tr = _tr;
        floorlayer = _layer;
        mSprBk = _tr.Find("bk").GetComponent<UISprite>();
        _tr.Find("name").GetComponent<UILabel>().text = LanguageManager.Instance.GetLanguage(105, _layer);

        UIEventListener.Get(_tr.gameObject).onClick = OnClickUse;
    }

    protected void OnClickUse(UnityEngine.GameObject _go)
    {
        if (actionClickFloor != null)
        {
            actionClickFloor(floorlayer);
        }
    }

    public void SetSelect(bool _select)
    {
        mSprBk.color = _select ? GameUtils.pageSelectColor : GameUtils.pageNormalColor;
    }
}

public class ChallengeWindow : MyWindow
{
    [UnityEngine.SerializeField]
    private BetterScrollView mScroll;
    [UnityEngine.SerializeField]
    private UILabel mLabValue;
    [UnityEngine.SerializeField]
    private UIGrid mGridBtn;
    [UnityEngine.SerializeField]
    private UIScrollView mScrollGrid;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject mGoOpBtn;

    private List<ChallengeOpUI> mListChallengeOpUI = new List<ChallengeOpUI>();
    private List<PropertyAddUI> mListPropertyAddUI = new List<PropertyAddUI>();

    private List<ChallengeLevelItemUI> mListChallengeLevelItemUI = new List<ChallengeLevelItemUI>();

    /// <summary>
    /// This is kept as a field, so reopening the window returns to the last floor chosen.
    /// </summary>
    private int mNowFloor = 1;

    protected override void OnInitWindow()
    {
        // This is set before any data is added, so every rebuild of the scroll items replaces the
        // tracked list and hooks up the click handlers.
        mScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            mListChallengeLevelItemUI.Clear();
            for (int i = 0; i < _list.size; i++)
            {
                ChallengeLevelItemUI ui = _list[i] as ChallengeLevelItemUI;
                if (ui != null)
                {
                    ui.actionClickChallenge = OnClickChallenge;
                    mListChallengeLevelItemUI.Add(ui);
                }
            }
        };

        // The serialized template itself is the floor 1 button, so the first loop pass in
        // OnOpenWindow reuses it instead of cloning.
        var ui1 = new ChallengeOpUI(mGoOpBtn.transform, 1);
        ui1.actionClickFloor = OnClickFloor;
        mListChallengeOpUI.Add(ui1);
    }

    protected override void OnOpenWindow()
    {
        int topLayer = ChallengeLevelManger.GetInst().GetTopFloor();
        int opIdx = 0;
        // Builds one button per index below the top floor, skipping index 6. With topLayer 8,
        // indices 0 to 5 and 7 give seven buttons with layers 1 to 6 and 8. Existing buttons are
        // reused in order and keep their original layer; only new clones take i + 1.
        for (int i = 0; i < topLayer; i++)
        {
            if (i != 6)
            {
                ChallengeOpUI ui = null;
                if (opIdx < mListChallengeOpUI.Count)
                {
                    ui = mListChallengeOpUI[opIdx];
                    Utils.SetActive(ui.tr, true);
                    opIdx += 1;
                }
                else
                {
                    UnityEngine.GameObject go = UnityEngine.GameObject.Instantiate(mGoOpBtn);
                    Utils.SetTransParent(go, mGridBtn.transform);

                    ui = new ChallengeOpUI(go.transform, i + 1);
                    ui.actionClickFloor = OnClickFloor;
                    mListChallengeOpUI.Add(ui);
                    opIdx += 1;
                }
            }
        }
        mGridBtn.Reposition();
        mScrollGrid.ResetPosition();
        mScrollGrid.ResetPosition();
        mLabValue.text = ChallengeLevelManger.GetInst().challengePoint.ToString();

        RefreshUI();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {

    }

    protected void OnClickFloor(int _layer)
    {
        // The page sound plays on every click, but the list is rebuilt only when the floor
        // changes.
        AudioSourceManager.Instance.PlaySound("page");
        if (mNowFloor != _layer)
        {
            mNowFloor = _layer;
            RefreshUI();
        }
    }

    protected void RefreshUI()
    {
        for (int i = 0; i < mListChallengeOpUI.Count; i++)
        {
            mListChallengeOpUI[i].SetSelect(mListChallengeOpUI[i].floorlayer == mNowFloor);
        }
        List<ChallengeLevelInfo> list = ChallengeLevelManger.GetInst().GetOpenChallengeLevelInfo(mNowFloor);
        mScroll.ClearData();
        mScroll.AddItemList(list);
        mScroll.ResetPosition();
    }

    protected void OnClickChallenge(ChallengeLevelInfo _info)
    {
        // A locked player gets notice 195 and stays put. Otherwise the stage change carries the
        // level's config id, and the player's hp is set to max after the call.
        if(PlayerStage.Instance.player.lockThing)
        {
            GameNotice.ShowNotcie(195);
            return;
        }
        StageParam _param = new StageParam(0, 0);
        _param.challengeId = _info.configID;
        PlayerStage.ChangeStage(_info.sceneName, _param);
        PlayerStage.Instance.player.hp = PlayerStage.Instance.player.maxHp;

    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ChallengeWindow>();
    }

    public void OnClickShowAward()
    {
        UIManager.Instance.OpenWindow<ChallengeRewardWindow>();
    }

    public void OnClickRank()
    {
        RankManager.GetInst().OpenRank(ServerRankType.challenge);
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(841, 842);
    }
}
