/*
 * Tutorial guide steps, each built on one GuideData config record. Each subclass reads the
 * record's param string in InitParam and answers three checks: may the step appear (CanShow), is
 * its goal met (CanFinsh), and may it be dropped (CanClose). Show starts a step and Finish ends
 * it; both wrap the OnShow and OnFinish hooks. While shown, a step listens to game or UI events
 * and sets a private flag when the player does the expected thing, usually followed by
 * GuideManager.UpdateGuide. GetGuideTransform picks the UI element the step targets: either a path
 * inside a named window, or a main-window direction button chosen from the player's position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public abstract class GuideBase
{
	protected GuideData mGuideData;         // 引导配置基础
	protected bool mHasShow = false;        // 是否触发显示
    /// <summary>
    /// Created lazily by RegisterEvent; Finish unregisters its handlers but keeps the object.
    /// </summary>
    protected EventListener mEventListener; // 事件监听器
    /// <summary>
    /// Set by Show from Time.realtimeSinceStartup, which is not affected by Time.timeScale.
    /// </summary>
    public float startTime;
    // 是否能触发
    public abstract bool CanShow();

    // 是否可结束
    public abstract bool CanFinsh();

    // 是否可关闭
    public abstract bool CanClose();

    /// <summary>
    /// InitParam is a virtual call made from here. In a subclass, its field initializers have
    /// already run, but its constructor body has not, so any assignment in that body happens after
    /// InitParam.
    /// </summary>
    protected GuideBase(GuideData _data)
    {
        mGuideData = _data;
        mHasShow = false;
        InitParam();
    }

    public int condigID
    {
        get
        {
            return mGuideData.id;
        }
    }

    public int nextID
    {
        get
        {
            return mGuideData.nextid;
        }
    }

    public int rootID
    {
        get
        {
            return mGuideData.rootid;
        }
    }

    public bool hasShow
    {
        get
        {
            return mHasShow;
        }
    }

    protected string param
    {
        get
        {
            return mGuideData.param;
        }
    }

    public int needLevel
    {
        get
        {
            return mGuideData.openLevel;
        }
    }

    public int openFun
    {
        get
        {
            return mGuideData.openFun;
        }
    }

    public GuildNoticeType noticeType
    {
        get
        {
            return (GuildNoticeType)mGuideData.noticeType;
        }
    }

    public float cdTime
    {
        get
        {
            return mGuideData.cdTime;
        }
    }

    public Vector3 arrowOffset
    {
        get
        {
            return mGuideData.arrowOffset;
        }
    }

    /// <summary>
    /// Rotation about the Z axis only, with arrorZ taken as degrees.
    /// </summary>
    public Quaternion arrowQua
    {
        get
        {
            return Quaternion.Euler(0,0,mGuideData.arrorZ);
        }
    }

    /// <summary>
    /// Looked up through LanguageManager on every read; nothing is cached.
    /// </summary>
    public string noticeString
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(mGuideData.noticeLanID);
        }
    }

    // 添加事件
    protected void RegisterEvent(GeneratorType _eventType, Action<EventArgs> _args)
    {
        // All registrations share one listener, so Finish can remove them together with one
        // UnRegisterAll.
        if (mEventListener == null)
        {
            mEventListener = new EventListener();
            mEventListener.RegisterEvent(_eventType, _args);
        }
        else
        {
            mEventListener.RegisterEvent(_eventType, _args);
        }
    }

    // 初始化参数
    protected virtual void InitParam()
    {

    }

    // 触发引导功能
    protected virtual void OnShow()
    {

    }

    // 引导结束
    protected virtual void OnFinish()
    {

    }

    /// <summary>
    /// Start time and the shown flag are set before the OnShow hook runs.
    /// </summary>
    public void Show()
    {
        startTime = Time.realtimeSinceStartup;
        mHasShow = true;
        OnShow();
    }

    /// <summary>
    /// Only handlers added through RegisterEvent are removed here. Handlers added straight to
    /// delegates such as onBreak or UICamera.onClick must be removed by each subclass in its
    /// OnFinish.
    /// </summary>
    public void Finish()
    {
        if (mEventListener != null)
        {
            mEventListener.UnRegisterAll();
        }

        OnFinish();
        mHasShow = false;
    }

    public virtual Transform GetGuideTransform()
    {
        MyWindow window = UIManager.Instance.FindWindow(mGuideData.wndName);
        if (window == null)
        {
            return null;
        }
        // Null from a missing window returns silently; a missing child path is also logged.
        Transform trans = Utils.FindChildTrans(window.transform, mGuideData.uiPath);

        if (trans == null)
        {
            Debuger.Log("guide id = " + condigID + " can not path in " + mGuideData.wndName + " uipath = " + mGuideData.uiPath);
            return null;
        }
        return trans;
    }
}


/// <summary>
/// Step that points the player at a Breaker on one tile of a given floor. It is complete once that
/// Breaker raises onBreak.
/// </summary>
public class GuideBreakerAttack : GuideBase
{
    private string mFloor;
	private int mLx = 0;
    private int mLy = 0;
    //当前建筑物
    private Breaker mBreaker;
    // 记录是否阻挡消散
    private bool mHasDreak;

    public GuideBreakerAttack(GuideData _data) : base(_data)
    {
    }

    protected override void InitParam()
    {
        // Param has the form floor;x,y. For example, "F1;3,4" gives mFloor "F1" and target (3,4).
        // With fewer parts or numbers, mFloor stays null or the position stays (0,0).
        string[] coms = param.Split(';');
        if (coms.Length >= 2)
        {
            mFloor = coms[0];
            List<int> pos = Utils.GetIntListByComma(coms[1]);
            if (pos.Count >= 2)
            {
                mLx = pos[0];
                mLy = pos[1];
            }
        }
        mHasDreak = false;
    }
    public override bool CanShow()
    {
        if (PlayerStage.Instance == null || PlayerStage.Instance.tileMapName != mFloor)
        {
            return false;
        }
        SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(mLx, mLy, (int)TileMapLayer.Obscured);
        // A Breaker on the target tile is stored for OnShow and CanClose. If the tile later holds
        // nothing, a Breaker stored by an earlier call is kept.
        if (sceneObj != null && sceneObj is Breaker)
        {
            mBreaker = (Breaker)sceneObj;
            bool can;
            can = mBreaker == null ? false : true;
            if (can == false) return false;
        }
        else
        {
            // With no Breaker on the tile, the step still shows on the right floor, but only once
            // MainWindow is fully opened with no window above it.
            var mainWnd = UIManager.Instance.FindWindow("MainWindow");
            if (mainWnd == null || UIManager.Instance.HasTopperWnd(mainWnd) || !mainWnd.hasOpen || mainWnd.openState != GuiOpenState.Opened)
            {
                return false;
            }
        }
        return true;
    }

    public override Transform GetGuideTransform()
    {
        MyWindow wnd = UIManager.Instance.FindWindow("MainWindow");
        if (wnd == null)
        {
            return null;
        }
		if(PlayerStage.Instance.player == null)
		{
			return null;
		}
        // Picks the movement button "op/btn" plus the direction from the player toward the target
        // tile. The pointed-at button therefore changes as the player moves.
        int dir = GameUtils.GetMoveDir(PlayerStage.Instance.player.xPos, PlayerStage.Instance.player.yPos, mLx, mLy);
        Transform trans = Utils.FindChildTrans(wnd.transform, "op/btn" + dir);
        if (trans == null)
        {
            Debuger.Log("guide id = " + condigID + " can not path in " + mGuideData.wndName + " uipath = " + mGuideData.uiPath);
            return null;
        }
        return trans;
    }

    public override bool CanFinsh()
    {
        return mHasDreak;
    }

    protected override void OnShow()
    {
        // The onBreak subscription is undone in OnFinish, because Finish only clears the
        // RegisterEvent listener.
        if (mBreaker != null)
        {
            mBreaker.onBreak += OnBreak;
            mBreaker.ShowGunsight();
        }
        GuideWindow wnd = UIManager.Instance.OpenWindow<GuideWindow>(_usenode:false);
        wnd.OnRefreshGuide();
    }

    protected override void OnFinish()
    {
        if (mBreaker != null)
        {
            mBreaker.onBreak -= OnBreak;
            mBreaker.HideGunsight();
        }
        UIManager.Instance.CloseWindow<GuideWindow>(_usenode: false);
    }
    
    protected void OnBreak(Breaker _breaker)
    {
        // Sets the flag read by CanFinsh, then calls UpdateGuide instead of waiting for the next
        // check.
        mHasDreak = true;
        GuideManager.GetInst().UpdateGuide();
    }

    public override bool CanClose()
    {
        // Closable only while no Breaker has been stored by CanShow.
        return mBreaker == null;
    }
}

/// <summary>
/// Same floor and tile parameters as GuideBreakerAttack, but the target is a Mob. The step is
/// complete when that Mob's death event arrives.
/// </summary>
public class GuideMobAttack : GuideBase
{
    private string mFloor;
	private int mLx = 0;
    private int mLy = 0;
    private Mob mMob;
    private bool mHasDie;

    public GuideMobAttack(GuideData _data) : base(_data)
    {
    }

    protected override void InitParam()
    {
        string[] coms = param.Split(';');
        if (coms.Length >= 2)
        {
            mFloor = coms[0];
            List<int> pos = Utils.GetIntListByComma(coms[1]);
            if (pos.Count >= 2)
            {
                mLx = pos[0];
                mLy = pos[1];
            }
        }
        mHasDie = false;
    }
    public override bool CanShow()
    {
        // Unlike the Breaker and NPC steps, there is no MainWindow fallback: a Mob must stand on
        // the target tile.
        if (PlayerStage.Instance.tileMapName != mFloor)
        {
            return false;
        }
        SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(mLx, mLy, (int)TileMapLayer.Obscured);
        if (sceneObj != null && sceneObj is Mob)
        {
            mMob = (Mob)sceneObj;
            bool can;
            can = mMob == null ? false : true;
            if (can == false) return false;
        }
        else
        {
            return false;
        }
        return true;
    }

    public override bool CanFinsh()
    {
        return mHasDie;
    }

    protected override void OnShow()
    {
        // OnShow uses the Mob stored by CanShow. Registering through RegisterEvent lets Finish
        // remove the death handler.
        RegisterEvent(GeneratorType.ActorDeath, OnDie);
        mMob.ShowGunsight();
    }

    protected override void OnFinish()
    {
        mMob.HideGunsight();
    }
    
    protected void OnHurt(Actor _attack)
    {
        mMob.HideGunsight();
    }

    protected void OnDie(EventArgs _e)
    {
        // Death events arrive for every actor; only the stored Mob sets the flag.
        if ((_e as EventArgs<Actor>).param1 != mMob)
        {
            return;
        }
        mHasDie = true;
        GuideManager.GetInst().UpdateGuide();
    }

    public override bool CanClose()
    {
        return mMob == null;
    }
}


// 单击任意目标
public class GuideNormalClick : GuideBase
{
    private bool mHasClick;
    /// <summary>
    /// Cached result of GetGuideTransform, filled on first read of targetTarns.
    /// </summary>
    private Transform mTargetTarns;

    public GuideNormalClick(GuideData _data) : base(_data)
    {
        mHasClick = false;
    }

    protected override void InitParam()
    {
    }

    public override bool CanShow()
    {
        MyWindow wnd = UIManager.Instance.FindWindow(mGuideData.wndName);
        // A target that is still unresolved (null) does not block showing; only a resolved target
        // that is inactive does.
        if (wnd == null || UIManager.Instance.HasTopperWnd(wnd) || !wnd.hasOpen || wnd.openState != GuiOpenState.Opened ||
            (targetTarns != null && !targetTarns.gameObject.activeInHierarchy))
        {
            return false;
        }
        return true;
    }

    public override bool CanFinsh()
    {
        return mHasClick;
    }
    
    public override bool CanClose()
    {
        // Uses Unity's object-to-bool conversion, so a destroyed or missing target also allows
        // closing.
        return !targetTarns || !targetTarns.gameObject.activeInHierarchy;
    }

    protected override void OnShow()
    {
        // The click handler is removed again in OnFinish.
        UICamera.onClick += OnClickGameObject;
        UIManager.Instance.OpenWindow<GuideWindow>(_usenode: false).OnRefreshGuide();
    }

    protected override void OnFinish()
    {
        UIManager.Instance.CloseWindow<GuideWindow>(_usenode: false);
        UICamera.onClick -= OnClickGameObject;
    }

    protected void OnClickGameObject(GameObject _go)
    {
        // Compares against a fresh GetGuideTransform rather than the cache, so subclasses that
        // override it define which click counts.
        if (_go != null && _go.transform == GetGuideTransform())
        {
            mHasClick = true;
            GuideManager.GetInst().UpdateGuide();
        }
    }

    protected Transform targetTarns
    {
        get
        {
            // Unity's == null is also true for destroyed objects, so a destroyed target is looked
            // up again.
            if (mTargetTarns == null)
            {
                mTargetTarns = GetGuideTransform();
            }
            return mTargetTarns;
        }
    }
}

/// <summary>
/// Quick-bar step that points at a healing item slot. It is complete when HP rises, not when the
/// slot is clicked.
/// </summary>
public class UseBloodClick : GuideNormalClick
{
    private int mMinHp;
    private QuickInfo mQuickInfo;
    private bool mHasRecoverHp;

    public UseBloodClick(GuideData _data) : base(_data)
    {
    }

    protected override void InitParam()
    {
        // Param is a single integer percentage. int.Parse throws on anything else, and it does so
        // during construction.
        mMinHp = int.Parse(param);
    }

    public override bool CanShow()
    {
        // Integer check that HP is below mMinHp percent. For example, with maxHp 200 and mMinHp
        // 30, hp 59 gives 5900 < 6000 (true), while hp 60 gives 6000 < 6000 (false).
        if (PlayerInfo.instance.hp*100 < PlayerInfo.instance.maxHp*mMinHp && base.CanShow())
        {
            var quicks = QuickBarManager.GetInst().GetQuickInfos();
            // Takes the first non-empty slot whose item config has itemSubType 1.
            foreach (var item in quicks.Values)
            {
                if (!item.isNull)
                {
                    BagItemData data = LoaderManager.Instance.GetConfigData<BagItemData>(item.configId);
                    if (data != null && data.itemSubType == 1)
                    {
                        mQuickInfo = item;
                        break;
                    }
                }
                
            }
        }
        // Returns whether a slot has been stored in this call or any earlier one.
        return mQuickInfo != null;
    }

    protected override void OnShow()
    {
        mHasRecoverHp = false;
        // The listener comes from RegisterEvent and is cleared by Finish. base.OnShow adds the
        // click hook and opens GuideWindow.
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        base.OnShow();
    }

    public override Transform GetGuideTransform()
    {
        if (mQuickInfo != null)
        {
            QuickBarWindow quickWnd = UIManager.Instance.FindWindow<QuickBarWindow>();
            // The slot index is range-checked against the window's item list before indexing.
            if (quickWnd != null && mQuickInfo.slot < quickWnd.mListQuickItemUI.Count)
            {
                return quickWnd.mListQuickItemUI[mQuickInfo.slot].trans;
            }
        }
        return null;
    }

    protected void OnPlayerAttrChange(EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> skill = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (skill == null)
        {
            return;
        }
        var attr = skill.param2.propertyName;
        switch (attr)
        {
            case PropertyName.Hp:
                // Only a positive intdelta on Hp counts; losses and other attributes are ignored.
                if (skill.param2.intdelta > 0)
                {
                    mHasRecoverHp = true;
                }
                break;

            default:
                break;
        }
    }

    public override bool CanFinsh()
    {
        return mHasRecoverHp;
    }
}

/// <summary>
/// Quick-bar step on one tile map, whose name is the whole param. It targets the first slot holding
/// an item with itemSubType 11 and is complete when PaveItemNode.actioneEnter fires.
/// </summary>
public class UseBombClick : GuideNormalClick
{
    private string mLayer;
    private QuickInfo mQuickInfo;
    private bool mUseBoom;
    private bool mCanClose;

    public UseBombClick(GuideData _data) : base(_data)
    {
    }

    protected override void InitParam()
    {
        mLayer = param;
    }

    public override bool CanShow()
    {
        if (PlayerStage.Instance.tileMapName == mLayer && base.CanShow())
        {
            var quicks = QuickBarManager.GetInst().GetQuickInfos();
            foreach (var item in quicks.Values)
            {
                if (!item.isNull)
                {
                    BagItemData data = LoaderManager.Instance.GetConfigData<BagItemData>(item.configId);
                    if (data != null && data.itemSubType == 11)
                    {
                        mQuickInfo = item;
                        break;
                    }
                }

            }
        }
        return mQuickInfo != null;
    }

    protected override void OnShow()
    {
        mUseBoom = false;
        mCanClose = false;
        // Both hooks are removed in OnFinish, before base.OnFinish closes GuideWindow.
        PaveItemNode.actioneEnter += OnClickUseBomb;
        PlayerStage.Instance.player.coordinateChange += OnPlayerCordinateChange;
        base.OnShow();
    }

    protected override void OnFinish()
    {
        PaveItemNode.actioneEnter -= OnClickUseBomb;
        PlayerStage.Instance.player.coordinateChange -= OnPlayerCordinateChange;
        base.OnFinish();
    }

    public override Transform GetGuideTransform()
    {
        if (mQuickInfo != null)
        {
            QuickBarWindow quickWnd = UIManager.Instance.FindWindow<QuickBarWindow>();
            if (quickWnd != null && mQuickInfo.slot < quickWnd.mListQuickItemUI.Count)
            {
                return quickWnd.mListQuickItemUI[mQuickInfo.slot].trans;
            }
        }
        return null;
    }

    protected void OnClickUseBomb()
    {
        mUseBoom = true;
        GuideManager.GetInst().UpdateGuide();
    }

    protected void OnPlayerCordinateChange(SceneObj _obj, int _x, int _y)
    {
        // Any move by the player makes the step closable.
        mCanClose = true;
    }

    public override bool CanFinsh()
    {
        return mUseBoom;
    }

    public override bool CanClose()
    {
		return mCanClose;
    }
}

/// <summary>
/// Step on the skill tab of TotalWindow, tied to the ability id given as the integer param.
/// </summary>
public class LearnSkillClick : GuideNormalClick
{
    private int mAbilityID;
    private TotalWindow mTotalWindow;
    private int mTempLevel;
    public LearnSkillClick(GuideData _data) : base(_data)
    {
    }

    protected override void InitParam()
    {
        mAbilityID = int.Parse(param);
    }

    public override bool CanShow()
    {
        mTotalWindow = UIManager.Instance.FindWindow<TotalWindow>();
        // Does not call base.CanShow; it requires the active Skill tab with the chosen ability
        // selected.
        if (mTotalWindow == null || !mTotalWindow.gameObject.activeInHierarchy || mTotalWindow.curTabType != TabType.Skill)
        {
            return false;
        }
        return AbilityTab.curAbilityInfo != null && AbilityTab.curAbilityInfo.configId == mAbilityID;
    }

    protected override void OnShow()
    {
        // Snapshot of the level when shown; CanFinsh compares against it.
        mTempLevel = AbilityTab.curAbilityInfo.level;
        base.OnShow();
    }

    void OnAbilityActive(EventArgs _e)
    {
        EventArgs<ActorInfo, AbilityInfo> skill = _e as EventArgs<ActorInfo, AbilityInfo>;
        if (skill == null)
        {
            return;
        }
        if (skill.param2.configId == mAbilityID)
        {
            GuideManager.GetInst().UpdateGuide();
        }
    }

    public override bool CanFinsh()
    {
        // For example, level 2 at show time and 3 now means the step is finished. Reaching the
        // maximum learnable level also finishes it.
        return AbilityTab.curAbilityInfo != null && (AbilityTab.curAbilityInfo.isMaxLearnLevel || AbilityTab.curAbilityInfo.level > mTempLevel);
    }

    public override bool CanClose()
    {
        if (mTotalWindow == null || !mTotalWindow.gameObject.activeInHierarchy || mTotalWindow.curTabType != TabType.Skill)
        {
            return true;
        }
        // Also closable when the click target is gone or inactive, or when another ability is
        // selected.
        return base.CanClose() || AbilityTab.curAbilityInfo == null || AbilityTab.curAbilityInfo.configId != mAbilityID;
    }
}

//道具兑换
public class ExchangeBagItemClick : GuideNormalClick
{
    public ExchangeBagItemClick(GuideData _data) : base(_data)
    {
    }

    public override bool CanShow()
    {
        // Shown only once GetNowCount reaches 5.
        if (QuickBarManager.GetInst().GetNowCount() < 5)
        {
            return false;
        }

        return base.CanShow();
    }

}

//普通购物按钮
public class NormalBtnClick : GuideNormalClick
{
    public NormalBtnClick(GuideData _data) : base(_data)
    {
    }

    public override bool CanShow()
    {
        ShopWindow wnd = UIManager.Instance.FindWindow<ShopWindow>();
        // Requires the gold shop, open, unobstructed, with an active target.
        if (wnd == null || wnd.shopType != ShopType.goldShop || UIManager.Instance.HasTopperWnd(wnd) || !targetTarns.gameObject.activeInHierarchy || wnd.openState != GuiOpenState.Opened)
        {
            return false;
        }
        return true;
    }

    public override bool CanFinsh()
    {
        if (base.CanFinsh())
        {
            return true;
        }
        var wnd = UIManager.Instance.FindWindow<ShopWindow>();
        // Also finishes if the shop window closes or switches away from the gold shop.
        return wnd == null || wnd.shopType != ShopType.goldShop;
    }
}

//推荐购物按钮
public class RecommendBtnClick : GuideNormalClick
{
    public RecommendBtnClick(GuideData _data) : base(_data)
    {
    }

    public override bool CanShow()
    {
        // Suppressed while MainGame.serverCmd or IapManager.hasRewardCommont is set.
        if(MainGame.Instance.serverCmd || IapManager.GetInst().hasRewardCommont)
        {
            return false;
        }
        return base.CanShow();
    }
}

// 单击npc对话
public  class GuideNpcTalk : GuideBase
{
    private string mFloor;
	private int mLx;
    private int mLy;
    private int mNpcID;
    private NPC mNpc;
    private bool mHasTalk;

    public GuideNpcTalk(GuideData _data) : base(_data)
    {
    }

    protected override void InitParam()
    {
        // Param is floor;x,y;npcId. All three parts are required, and the third is int.Parse'd, so
        // a non-integer there throws.
        string[] coms = param.Split(';');
        if (coms.Length >= 3)
        {
            mFloor = coms[0];
            List<int> pos = Utils.GetIntListByComma(coms[1]);
            if (pos.Count >= 2)
            {
                mLx = pos[0];
                mLy = pos[1];
            }
            mNpcID = int.Parse(coms[2]);
        }
        mHasTalk = false;
    }

    public override bool CanShow()
    {
        if (PlayerStage.Instance == null || PlayerStage.Instance.tileMapName != mFloor)
        {
            return false;
        }
        SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(mLx, mLy, (int)TileMapLayer.Obscured);
        if (sceneObj != null && sceneObj is NPC)
        {
            mNpc = (NPC)sceneObj;
            bool can;
            // An NPC on the tile must match the configured id; without one, the MainWindow
            // fallback applies.
            can = (mNpc.npcConfigID == mNpcID);
            if (can == false) return false;
        }
        else
        {
            var mainWnd = UIManager.Instance.FindWindow("MainWindow");
            if (mainWnd == null || UIManager.Instance.HasTopperWnd(mainWnd) || !mainWnd.hasOpen || mainWnd.openState != GuiOpenState.Opened)
            {
                return false;
            }
        }
        return true;
    }

    public override Transform GetGuideTransform()
    {
        MyWindow wnd = UIManager.Instance.FindWindow("MainWindow");
        if (wnd == null)
        {
            return null;
        }
		if(PlayerStage.Instance.player == null)
		{
			return null;
		}
        int dir = GameUtils.GetMoveDir(PlayerStage.Instance.player.xPos, PlayerStage.Instance.player.yPos, mLx, mLy);
        Transform trans = Utils.FindChildTrans(wnd.transform, "op/btn" + dir);
        if (trans == null)
        {
            Debuger.Log("guide id = " + condigID + " can not path in " + mGuideData.wndName + " uipath = " + mGuideData.uiPath);
            return null;
        }
        return trans;
    }

    public override bool CanFinsh()
    {
        return mHasTalk;
    }

    protected override void OnShow()
    {
        // The talk event is removed by Finish; the gunsight and window are undone in OnFinish.
        RegisterEvent(GeneratorType.NpcTalkTriggle, OnNpcTalkTriggle);
        if (mNpc != null)
        {
            mNpc.ShowGunsight();
        }
        GuideWindow wnd = UIManager.Instance.OpenWindow<GuideWindow>(_usenode: false);
        wnd.OnRefreshGuide();
    }

    protected override void OnFinish()
    {
        if (mNpc != null)
        {
            mNpc.HideGunsight();
        }
        UIManager.Instance.CloseWindow<GuideWindow>(_usenode: false);
    }

    protected void OnNpcTalkTriggle(EventArgs _e)
    {
        EventArgs<NPCInfo> skill = _e as EventArgs<NPCInfo>;
        if (skill == null || skill.param1 == null)
        {
            return;
        }
        // Matches on config id, not on the stored NPC instance.
        if (skill.param1.configID == mNpcID)
        {
            mHasTalk = true;
            GuideManager.GetInst().UpdateGuide();
        }
    }

    public override bool CanClose()
    {
        // Closable when no NPC is stored or the stored one has a different config id.
        return mNpc == null || mNpc.npcConfigID != mNpcID;
    }
}

// 走到传送门引导
public class GuidePortalClickClick : GuideBase
{
    /// <summary>
    /// Walk-to-tile step on one floor. A moving indicator and direction button lead the player to
    /// (mLx, mLy).
    /// </summary>
    private string mFloor;
	private int mLx = 0;
    private int mLy = 0;
    private bool mHasArrive;
    private GuideWindow mGuideWindow;

    public GuidePortalClickClick(GuideData _data) : base(_data)
    {
    }

    protected override void InitParam()
    {
        string[] coms = param.Split(';');
        if (coms.Length >= 2)
        {
            mFloor = coms[0];
            List<int> pos = Utils.GetIntListByComma(coms[1]);
            if (pos.Count >= 2)
            {
                mLx = pos[0];
                mLy = pos[1];
            }
        }
        mHasArrive = false;
    }

    public override bool CanShow()
    {
        MyWindow wnd = UIManager.Instance.FindWindow("MainWindow");
        return wnd != null && !UIManager.Instance.HasTopperWnd(wnd) && wnd.hasOpen && wnd.openState == GuiOpenState.Opened && PlayerStage.Instance.tileMapName == mFloor;
    }

    public override Transform GetGuideTransform()
    {
        MyWindow wnd = UIManager.Instance.FindWindow("MainWindow");
        if (wnd == null)
        {
            return null;
        }
		if(PlayerStage.Instance.player == null)
		{
			return null;
		}
        int dir = GameUtils.GetMoveDir(PlayerStage.Instance.player.xPos, PlayerStage.Instance.player.yPos, mLx, mLy);
        Transform trans = Utils.FindChildTrans(wnd.transform, "op/btn" + dir);
        if (trans == null)
        {
            Debuger.Log("guide id = " + condigID + " can not path in " + mGuideData.wndName + " uipath = " + mGuideData.uiPath);
            return null;
        }
        return trans;
    }

    public override bool CanFinsh()
    {
        return mHasArrive;
    }

    protected override void OnShow()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        // The coordinate handler is removed in OnFinish; the attribute handler is removed by
        // Finish.
        PlayerStage.Instance.player.coordinateChange += OnPlayerCordinateChange;
        PlayerStage.Instance.ShowIndicator(mLx, mLy);
        mGuideWindow = UIManager.Instance.OpenWindow<GuideWindow>(_usenode: false);
        mGuideWindow.OnRefreshGuide();
    }

    protected override void OnFinish()
    {
        PlayerStage.Instance.player.coordinateChange -= OnPlayerCordinateChange;
        PlayerStage.Instance.HideIndicator();
    }

    protected void OnPlayerCordinateChange(SceneObj _obj, int _x, int _y)
    {
        // Arrival needs the exact column and any row at or past the target row. For a target
        // (5,2), position (5,3) counts and (4,3) does not.
        if (_obj.xPos == mLx && _obj.yPos >= mLy)
        {
            mHasArrive = true;
            GuideManager.GetInst().UpdateGuide();
            return;
        }

        // Otherwise refreshes, since GetGuideTransform's direction depends on the player's
        // position.
        if (mGuideWindow != null)
        {
            mGuideWindow.OnRefreshGuide();
        }
        
    }

    private void OnPlayerAttrChange(EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> skill = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (skill == null)
        {
            return;
        }
        var attr = skill.param2.propertyName;
        switch (attr)
        {
            case PropertyName.HighestFloor:
                int targetFloorLayer = GameUtils.GetSceneLayer(mFloor);
                // Reaching a deeper scene layer than the target floor's also marks arrival,
                // without calling UpdateGuide.
                if (PlayerStage.Instance.sceneLayer > targetFloorLayer)
                {
                    mHasArrive = true;
                }
                break;

            default:
                break;
        }
    }

    public override bool CanClose()
    {
        // Always false, so this step never reports itself closable.
        return false;
    }
}

// 放置道具
public class GuidePutItemClick : GuideBase
{
    private string mFloor;
    private int mLx = 0;
    private int mLy = 0;
    private bool mHasUse;
    private bool mCanClose;
    private GuideWindow mGuideWindow;

    public GuidePutItemClick(GuideData _data) : base(_data)
    {
    }

    protected override void InitParam()
    {
        string[] coms = param.Split(';');
        if (coms.Length >= 2)
        {
            mFloor = coms[0];
            List<int> pos = Utils.GetIntListByComma(coms[1]);
            if (pos.Count >= 2)
            {
                mLx = pos[0];
                mLy = pos[1];
            }
        }
        mHasUse = false;
        mCanClose = false;
    }

    public override bool CanShow()
    {
        MyWindow wnd = UIManager.Instance.FindWindow("MainWindow");
        return wnd != null && !UIManager.Instance.HasTopperWnd(wnd) && wnd.hasOpen && wnd.openState == GuiOpenState.Opened && PlayerStage.Instance.tileMapName == mFloor;
    }

    public override bool CanFinsh()
    {
        return mHasUse;
    }

    protected override void OnShow()
    {
        // actioneAction and the indicator are undone in OnFinish; the TurnRound handler is removed
        // by Finish.
        PaveItemNode.actioneAction += OnClickUseItem;
        RegisterEvent(GeneratorType.TurnRound, OnTurnRound);
        PlayerStage.Instance.ShowIndicator(mLx, mLy);
        mGuideWindow = UIManager.Instance.OpenWindow<GuideWindow>(_usenode: false);
        mGuideWindow.OnRefreshGuide();
    }

    protected override void OnFinish()
    {
        PaveItemNode.actioneAction -= OnClickUseItem;
        PlayerStage.Instance.HideIndicator();
        UIManager.Instance.CloseWindow<GuideWindow>(_usenode: false);
    }

    protected  void OnClickUseItem(bool _success)
    {
        // A successful placement finishes the step; a failed one only makes it closable.
        if (_success)
        {
            mHasUse = true;
            GuideManager.GetInst().UpdateGuide();
        }
        else
        {
            mCanClose = true;
        }
        
    }

    protected void OnTurnRound(EventArgs _e)
    {
        EventArgs<RoundType> args = _e as EventArgs<RoundType>;
        if (args == null)
        {
            return;
        }
        // Any TurnRound event with a RoundType payload counts as use.
        mHasUse = true;
            GuideManager.GetInst().UpdateGuide();
    }

    public override bool CanClose()
    {
        return mCanClose;
    }
}
