/*
 * Drives the main in-game HUD. It fills the HP, MP and experience bars and the level label from
 * PlayerInfo, and keeps one pooled UIBuff icon per player BuffImpact while in combat. It shows or
 * hides the help, auto-combat or fix-target, buff-item and ad buttons based on stage config and
 * player progress. It also turns presses and drags on four walk buttons into per-frame direction
 * calls on the player. Handlers registered in OnRegisterEvent route attribute, item, worker,
 * dialog and buff events to the refresh methods, and OnUpdate polls walk input and the ad
 * countdown every frame.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class MainWindow : MyWindow
{
    /// <summary>
    /// Live buff icons keyed by the player's BuffImpact. An entry is added in AddBuffUI and dropped
    /// in OnRemoveBuff or OnCloseWindow. A dropped icon is hidden and queued in mQuUIBuff so
    /// CreateUIBuff can reuse it instead of instantiating again.
    /// </summary>
    private Dictionary<BuffImpact, UIBuff> mDicBuff = new Dictionary<BuffImpact, UIBuff>();
    private Queue<UIBuff> mQuUIBuff = new Queue<UIBuff>();

    [SerializeField]
    private UISprite hp;
    [SerializeField]
    private UISprite hpbg;
    [SerializeField]
    private UILabel hpText;

    [SerializeField]
    private UISprite mp;
    [SerializeField]
    private UILabel mpText;

    [SerializeField]
    private UISprite exp;
    [SerializeField]
    private UILabel expText;

    [SerializeField]
    private UILabel level;

    /// <summary>
    /// Both background sprites pulse together, as AlphaPreviewUp and AlphaPreviewDown fade their
    /// alpha between 0.3 and 1.
    /// </summary>
    [SerializeField]
    private UISprite mSprTweenBk0;
    [SerializeField]
    private UISprite mSprTweenBk1;

    [SerializeField]
    private UIGrid mGridBuff;

    /// <summary>
    /// Indexed by the int value of MoveDirection, so its order must match the enum and the btn0 to
    /// btn3 parameters set in OnInitWindow.
    /// </summary>
    [SerializeField]
    List<UIButton> mListButton;
    [SerializeField]
    Transform mTrWalkOp;
    [SerializeField]
    UIWidget mWidgetTopLeft;
    [SerializeField]
    UIWidget mWidgetButtomLeft;
    [SerializeField]
    UIWidget mWidgetButtomRight;
    [SerializeField]
    Transform mTrWalkCenter;
    [SerializeField]
    UILabel mLabTips;
    [SerializeField]
    TweenPosition mTwPosHelp;
    [SerializeField]
    Transform mTrAotoCombat;
    [SerializeField]
    UILabel mLabAotoName;
    [SerializeField]
    UILabel mLabAotoCombatCount;
    [SerializeField]
    Transform mTrBuffItem;

    /// <summary>
    /// Curve instance ids generated once in OnInitWindow, one per animation, and passed to every
    /// StartCurve for that animation.
    /// </summary>
    protected long mHpCurveID;
    protected long mMpCurveID;
    protected long mExpCurveID;
    protected long mUpCurveID;
    protected long mDownCurveID;

    /// <summary>
    /// True while a dialog is open (set in OnDialogOpen); OnUpdateWalk then sends no direction
    /// calls.
    /// </summary>
    bool mbLimitMove = false;

    protected UIEffect mUIEffect;
    protected GameObject mGoEffect;


    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
        mbLockDepth = true;
        mHpCurveID = Curve.GenerInstanceID();
        mMpCurveID = Curve.GenerInstanceID();
        mExpCurveID = Curve.GenerInstanceID();
        mUpCurveID = Curve.GenerInstanceID();
        mDownCurveID = Curve.GenerInstanceID();

        // Each child btn0 to btn3 under mTrWalkOp gets its index as the listener parameter. The
        // click, press and drag handlers cast it to MoveDirection, so child i must correspond to
        // enum value i.
        for (int i = 0; i < 4; i++)
        {
            UIEventListener t = UIEventListener.Get(mTrWalkOp.Find("btn" + i).gameObject);
            t.parameter = i;
            t.onClick = OnClickWalk;
            t.onPress = OnPressWalk;
            t.onDragStart = OnDragStartWalk;
        }
    }

    protected override void OnOpenWindow()
    {
        // Starts the endless background pulse. Each half only starts the next while hasOpen is
        // true, so the loop stops by itself after closing.
        AlphaPreviewUp();
        // Sets the bars directly, without animation, so an opened window shows current values at
        // once.
        RefreshHp(PlayerInfo.instance);
        RefreshMp(PlayerInfo.instance);
        RefreshExp(PlayerInfo.instance);
        level.text = PlayerInfo.instance.level.ToString();

        RefreshAnchorageRount();

        RefreshOpDirection();

        // Buff icons, the help hint and the auto-combat and buff-item buttons only apply in
        // combat; outside combat they are all hidden.
        if (MainGame.Instance.isInCombat)
        {
            Player player = PlayerStage.Instance.player;

            if (player != null)
            {
                // Rebuilds icons for every buff already on the player, since OnCloseWindow emptied
                // mDicBuff. Reposition runs once after the loop rather than once per icon.
                for (var i = 0; i < player.buffImpact.Count; i++)
                {
                    BuffImpact buffImpact = player.buffImpact[i];
                    AddBuffUI(buffImpact);
                }
                mGridBuff.Reposition();
            }

            // Stage config is looked up by the current tile map name. A null result is handled
            // like a non-training stage with no help entry.
            LevelAwardData la = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(PlayerStage.Instance.tileMapName);
            if (la != null)
            {
                if (la.helpLid > 0)
                {
                    Utils.SetActive(mTwPosHelp.transform, true);
                    mTwPosHelp.ResetToBeginning();
                    mTwPosHelp.PlayForward();
                }
                else
                {
                    Utils.SetActive(mTwPosHelp.transform, false);
                }
                // An isTrain of 1 shows the auto-combat toggle with its daily counter. Any other
                // value shows the fix-target toggle only once highestFloor is at least 4, and
                // hides the counter. Both branches write the same mLabAotoName label.
                if (la.isTrain == 1)
                {
                    Utils.SetActive(mTrAotoCombat, true);
                    Utils.SetActive(mLabAotoCombatCount, true);
                    OnRefreshAoToInfo();
                    OnRefreshAotoCombatCount();
                }
                else
                {
                    Utils.SetActive(mTrAotoCombat, PlayerInfo.instance.highestFloor >= 4);
                    OnRefreshFixTarget();
                    Utils.SetActive(mLabAotoCombatCount, false);
                }
            }
            else
            {
                Utils.SetActive(mTwPosHelp.transform, false);
                Utils.SetActive(mTrAotoCombat, PlayerInfo.instance.highestFloor >= 4);
                OnRefreshFixTarget();
                Utils.SetActive(mLabAotoCombatCount, false);
            }

            Utils.SetActive(mTrBuffItem, PlayerInfo.instance.level >= 30);

        }
        else
        {
            Utils.SetActive(mTwPosHelp.transform, false);
            Utils.SetActive(mLabAotoCombatCount, false);
            Utils.SetActive(mTrAotoCombat, false);
            Utils.SetActive(mTrBuffItem, false);
        }


        // Called in both branches; RefreshAds decides the ad button's visibility itself.
        RefreshAds();
    }

    protected override void OnCloseWindow()
    {
        // Clearing pressMove also zeroes mTempTimeMove, so OnUpdateWalk will not re-arm holding
        // when the window opens again.
        mbLimitMove = false;
        pressMove = false;
        // Returns every live icon to the pool before the map is cleared; OnOpenWindow rebuilds
        // them on the next open.
        foreach (var item in mDicBuff)
        {
            item.Value.gameObject.SetActive(false);
            mQuUIBuff.Enqueue(item.Value);
        }
        mDicBuff.Clear();
    }

    protected override void OnRegisterEvent()
    {
        //需要监听玩家属性变化
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        //添加物品
        RegisterEvent(GeneratorType.BagAddItem, OnItemAdd);
        //工人来协助
        RegisterEvent(GeneratorType.WorkerAdd, OnWorkerAdd);
        //弹出对话框
        RegisterEvent(GeneratorType.DialogOpen, OnDialogOpen);
        //自动战斗发生变化
        RegisterEvent(GeneratorType.AotoCombatChange, OnAotoCombatChange);
        RegisterEvent(GeneratorType.FixTargetChange, OnFixTargetChange);
        // Buff events are subscribed only if the window registers while in combat; otherwise
        // OnAddBuff and OnRemoveBuff never run.
        if (MainGame.Instance.isInCombat)
        {
            //添加BUFF
            RegisterEvent(GeneratorType.AddBuff, OnAddBuff);
            //移除BUFF
            RegisterEvent(GeneratorType.RemoveBuff, OnRemoveBuff);
        }

        // These two events are attached by hand. OnUnRegisterEvent removes them using an equal
        // delegate, since delegates with the same target and method compare equal.
        GameSetting.opDirectionTypeChange += new Action<bool>(OnOpDirectionTypeChange);
        UICamera.onScreenResize += OnScreenSizeChanged;
    }

    protected override void OnUnRegisterEvent()
    {
        base.OnUnRegisterEvent();
        GameSetting.opDirectionTypeChange -= new Action<bool>(OnOpDirectionTypeChange);
        UICamera.onScreenResize -= OnScreenSizeChanged;
    }

    protected override void OnUpdate()
    {
        OnUpdateWalk();
        UpdateAds();
    }

    public void OpenBagWindow()
    {
        UIManager.Instance.OpenWindow<TotalWindow>();
    }

    void OnPlayerAttrChange(System.EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> eve = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (eve == null)
        {
            return;
        }
        // Only the listed properties matter here. HP and MP react to both current and max changes
        // because the fill ratio uses both values.
        switch (eve.param2.propertyName)
        {
            case PropertyName.Hp:
            case PropertyName.MaxHp:
                CurveRefreshHp(eve.param1);
                break;
            case PropertyName.Mp:
            case PropertyName.MaxMp:
                CurveRefreshMp(eve.param1);
                break;
            //经验发生变化
            case PropertyName.Exp:
                CurveRefreshExp(eve.param1);
                break;
            //等级发生变化
            case PropertyName.Level:
                level.text = eve.param1.level.ToString();
                break;
            case PropertyName.AoCombatCount:
                OnRefreshAotoCombatCount();
                break;
            //停泊处发生改变
            case PropertyName.AnchorageRount:
                RefreshAnchorageRount();
                break;
            case PropertyName.AdRewardCount:
                RefreshAds();
                break;
        }
    }

    //物品状态发生变化
    void OnItemAdd(System.EventArgs _e)
    {
        EventArgs<ItemInfo, int, bool> eve = _e as EventArgs<ItemInfo, int, bool>;
        if (eve == null)
        {
            return;
        }
        //装备发生变化
        if (eve.param3)
        {
            // Acts only when param3 is true. Swords whose level is above the player's proficiency
            // for their weaponType are dropped first. Other equipment opens the quick-use window
            // when its slot is empty or the new item has the higher combatValue. Ability items
            // open it unless IsMaxLearnAbility is true for their skillID.
            if (eve.param1.itemType == ItemType.Equip)
            {
                EquipItemInfo ei = (EquipItemInfo)eve.param1;
                if (ei.itemSubType == ItemSubType.Sword && ei.level > PlayerInfo.instance.GetWeaponProficiencyLevel(ei.weaponType))
                {
                    return;
                }
                EquipItemInfo ein = PlayerInfo.instance.GetEquip(ei.itemSubType);
                if (ein == null || ein.combatValue < ei.combatValue)
                {
                    UIManager.Instance.OpenWindow<QuickUseWindow>().ShowUI(eve.param1, 1);
                }

            }
            else if (eve.param1.itemSubType == ItemSubType.ability)
            {
                if (!PlayerInfo.instance.IsMaxLearnAbility(eve.param1.skillID))
                {
                    UIManager.Instance.OpenWindow<QuickUseWindow>().ShowUI(eve.param1, 1);
                }
            }
        }
    }

    //工人加入
    void OnWorkerAdd(System.EventArgs _e)
    {
        EventArgs<WorkerInfo> eve = _e as EventArgs<WorkerInfo>;
        if (eve == null)
        {
            return;
        }
        string str = LanguageManager.Instance.GetLanguage(79, eve.param1.name);
        UIManager.Instance.OpenWindow<FloatReminderWindow>().ShowBlackReminder(str, "");
    }

    void OnDialogOpen(System.EventArgs _e)
    {
        EventArgs<bool> eve = _e as EventArgs<bool>;
        // A true param1 also drops any active walk hold at once. False only lifts the limit, and
        // holding resumes on the next press.
        mbLimitMove = eve.param1;
        if (mbLimitMove)
        {
            pressMove = false;
        }
    }

    void CurveRefreshHp(ActorInfo _playerInfo)
    {
        // The front bar jumps to the new ratio while hpbg eases from its current fill over 0.3
        // seconds, leaving a trailing band. For example, hp dropping from 80 to 50 of 100 sets hp
        // to 0.5 at once and slides hpbg from 0.8 to 0.5.
        float hpScale = (float)(_playerInfo.hp) / _playerInfo.maxHp;
        hp.fillAmount = hpScale;
        Curve.StartCurve(this.gameObject, mHpCurveID, Ease.Type.Linear, hpbg.fillAmount, hpScale, 0.3f,
                (float v) =>
                {
                    hpbg.fillAmount = v;
                });
        hpText.text = _playerInfo.hp + "/" + _playerInfo.maxHp;
    }

    void CurveRefreshMp(ActorInfo _playerInfo)
    {
        // MP has no background bar, so the main sprite itself eases to the new ratio while the
        // text updates immediately; experience works the same way.
        float mpScale = (float)(_playerInfo.mp) / _playerInfo.maxMp;
        Curve.StartCurve(this.gameObject, mMpCurveID, Ease.Type.Linear, mp.fillAmount, mpScale, 0.3f,
                (float v) =>
                {
                    mp.fillAmount = v;
                });
        mpText.text = _playerInfo.mp + "/" + _playerInfo.maxMp;
    }

    void CurveRefreshExp(PlayerInfo _playerInfo)
    {
        float expScale = (float)(_playerInfo.exp) / _playerInfo.maxExp;
        Curve.StartCurve(this.gameObject, mExpCurveID, Ease.Type.Linear, exp.fillAmount, expScale, 0.3f,
                (float v) =>
                {
                    exp.fillAmount = v;
                });
        expText.text = _playerInfo.exp + "/" + _playerInfo.maxExp;
    }

    /// <summary>
    /// Non-animated versions used on open. Both HP sprites are set equal, so no trailing band
    /// shows.
    /// </summary>
    void RefreshHp(PlayerInfo _playerInfo)
    {
        hp.fillAmount = (float)(_playerInfo.hp) / _playerInfo.maxHp;
        hpbg.fillAmount = (float)(_playerInfo.hp) / _playerInfo.maxHp;
        hpText.text = _playerInfo.hp + "/" + _playerInfo.maxHp;
    }

    void RefreshMp(PlayerInfo _playerInfo)
    {
        mp.fillAmount = (float)(_playerInfo.mp) / _playerInfo.maxMp;
        mpText.text = _playerInfo.mp + "/" + _playerInfo.maxMp;
    }

    void RefreshExp(PlayerInfo _playerInfo)
    {
        exp.fillAmount = (float)(_playerInfo.exp) / _playerInfo.maxExp;
        expText.text = _playerInfo.exp + "/" + _playerInfo.maxExp;
    }

    void RefreshAnchorageRount()
    {
        // A count of zero or below clears the tip text.
        if (PlayerInfo.instance.anchorageRount > 0)
        {
            mLabTips.text = LanguageManager.Instance.GetLanguage(821, PlayerInfo.instance.anchorageRount.ToString());
        }
        else
        {
            mLabTips.text = "";
        }
    }

    void RefreshOpDirection()
    {
        // Screens wider than 2.1 times their height get the wide layout with extra side padding
        // from UIManager.iponeXSpace. For example, 2436 by 1125 gives a ratio of about 2.17 and
        // qualifies; 1920 by 1080 gives 1.78 and does not.
        Vector2 screenSize = NGUITools.screenSize;
        bool isIpone = screenSize.x > (2.1f * screenSize.y);
        mWidgetTopLeft.leftAnchor.absolute = isIpone ? UIManager.iponeXSpace : 0;
        // With opDirectionLeft, the bottom-left group is anchored to the left edge and the
        // bottom-right group is a 100-unit strip at the right edge (relative 1). Otherwise the two
        // swap. The bottom-left group is anchored 560 units (860 on wide screens) in from the
        // right edge, and the bottom-right strip moves to the left edge, widened by the padding on
        // wide screens.
        if (GameSetting.opDirectionLeft)
        {
            mWidgetButtomLeft.leftAnchor.absolute = isIpone ? 300 : 0;
            mWidgetButtomLeft.leftAnchor.relative = 0;
            mWidgetButtomLeft.rightAnchor.absolute = 0;
            mWidgetButtomLeft.rightAnchor.relative = 0;

            mWidgetButtomRight.leftAnchor.absolute = -100 + (isIpone ? -UIManager.iponeXSpace : 0);
            mWidgetButtomRight.leftAnchor.relative = 1;
            mWidgetButtomRight.rightAnchor.absolute = 0;
            mWidgetButtomRight.rightAnchor.relative = 1;
        }
        else
        {
            mWidgetButtomLeft.leftAnchor.absolute = isIpone ? -860 : -560;
            mWidgetButtomLeft.leftAnchor.relative = 1;
            mWidgetButtomLeft.rightAnchor.absolute = 0;
            mWidgetButtomLeft.rightAnchor.relative = 1;

            mWidgetButtomRight.leftAnchor.absolute = 0;
            mWidgetButtomRight.leftAnchor.relative = 0;
            mWidgetButtomRight.rightAnchor.absolute = 100 + (isIpone ? UIManager.iponeXSpace : 0);
            mWidgetButtomRight.rightAnchor.relative = 0;
        }
    }

    UIBuff CreateUIBuff()
    {
        UIBuff ub;
        // Reuses a pooled icon when one is queued. Otherwise it instantiates the Buff prefab from
        // Resources and adds a UIBuff component if the prefab lacks one.
        if (mQuUIBuff.Count > 0)
        {
            ub = mQuUIBuff.Dequeue();
            ub.gameObject.SetActive(true);
        }
        else
        {
            GameObject go = Resources.Load<GameObject>("UIPrefab/Buff");
            go = UnityEngine.Object.Instantiate(go);
            ub = go.GetComponent<UIBuff>();
            if (ub == null)
            {
                ub = go.AddComponent<UIBuff>();
            }
        }
        return ub;
    }

    void OnAddBuff(System.EventArgs _e)
    {
        EventArgs<BuffImpact> eve = _e as EventArgs<BuffImpact>;
        if (eve != null)
        {
            if (eve.param1.actor.sceneObjType == SceneObjType.Player)
            {
                // The key check prevents a second icon for the same BuffImpact; buffs on
                // non-player actors are ignored.
                if (!mDicBuff.ContainsKey(eve.param1))
                {
                    AddBuffUI(eve.param1);
                    mGridBuff.Reposition();
                }
            }
        }
    }

    void AddBuffUI(BuffImpact _buffImpact)
    {
        UIBuff ub = CreateUIBuff();
        // Callers run mGridBuff.Reposition afterwards, so adding several icons costs one layout
        // pass.
        mDicBuff[_buffImpact] = ub;
        Utils.SetTransParent(ub.gameObject, mGridBuff.transform);
        ub.RefreshBuff(_buffImpact);
    }

    void OnRemoveBuff(System.EventArgs _e)
    {
        EventArgs<BuffImpact> eve = _e as EventArgs<BuffImpact>;
        UIBuff ub = null;
        if (eve != null)
        {
            if (eve.param1.actor.sceneObjType == SceneObjType.Player)
            {
                // Missing keys are ignored. A found icon is hidden and queued before its entry is
                // removed, which makes it available to CreateUIBuff.
                if (mDicBuff.TryGetValue(eve.param1, out ub))
                {
                    ub.gameObject.SetActive(false);
                    mQuUIBuff.Enqueue(ub);
                    mDicBuff.Remove(eve.param1);
                    mGridBuff.Reposition();
                }
            }
        }
    }

    public void ShowEffect()
    {
        //将人物世界坐标转换成UI坐标
        Vector3 playerPostion = PlayerStage.Instance.player.canvas.transform.position;
        // Maps the player's canvas from world to screen space through the follow camera, then into
        // UI world space through the first UI camera, so the particle starts over the player on
        // screen.
        playerPostion = FollowCamera.Instance.followCamera.WorldToScreenPoint(playerPostion);
        playerPostion = UICamera.list[0].GetComponent<Camera>().ScreenToWorldPoint(new Vector3(playerPostion.x, playerPostion.y));

        AudioSourceManager.Instance.PlaySound("growsuccess");
        
        // The effect holder and its UIEffect are created lazily once and kept under this window
        // for later calls.
        if (mGoEffect == null)
        {
            mGoEffect = new GameObject("effect");
            Utils.SetTransParent(mGoEffect, this.transform);
        }
        if (mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
        }
        ParticleCtrl effect = GameUtils.ShowUIEffect(null, mUIEffect, "Prefabs/Effect/GreenFireball");

        //bezier coordinates
        Vector3[] coordinates = new Vector3[3];//贝塞尔坐标点
        // Three points form a path from the player to the buff grid. The middle point is offset
        // from the midpoint by 0.15 along a vector built from the direction, which bends the path.
        coordinates[0] = playerPostion;
        coordinates[2] = mGridBuff.transform.position;
        Vector3 middle = (coordinates[0] + coordinates[2]) / 2;
        Vector3 direction = (coordinates[0] - coordinates[2]).normalized;
        direction = new Vector3(direction.y, direction.y);
        coordinates[1] = middle - direction * 0.15f;

        // iTween follows the points as a path over one second, with linear easing and no loop.
        iTween.MoveTo(effect.gameObject, iTween.Hash("path", coordinates, "time", 1f, "looptype", "none", "easetype", "linear"));
    }

    public void OnClickTips()
    {
        LevelAwardData la = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(PlayerStage.Instance.tileMapName);
        // The hint opens only when the stage config has a help entry. Opening it hides the help
        // button until the window opens again.
        if (la != null && la.helpLid > 0)
        {
            UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(835, la.helpLid);
            Utils.SetActive(mTwPosHelp.transform, false);
        }
    }
    public void OnClickAotoCombat()
    {
        // One button serves two modes: in training it toggles auto-combat, elsewhere it toggles
        // fixed targeting. The first time either is switched on, a tip window opens and a
        // GameSetting flag is set so the tip is not shown again.
        if (GameUtils.IsTrian())
        {
            PlayerInfo.instance.isAotoCombat = !PlayerInfo.instance.isAotoCombat;
            if (PlayerInfo.instance.isAotoCombat && !GameSetting.isFirstAotoCombat)
            {
                GameSetting.isFirstAotoCombat = true;
                UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(894, 895);
            }
        }
        else
        {
            PlayerInfo.instance.isFixTarget = !PlayerInfo.instance.isFixTarget;
            if (PlayerInfo.instance.isFixTarget && !GameSetting.isFirstFixTarget)
            {
                GameSetting.isFirstFixTarget = true;
                UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(892, 893);
            }
        }
    }

    void OnAotoCombatChange(EventArgs _e)
    {
        OnRefreshAoToInfo();
    }

    void OnFixTargetChange(EventArgs _e)
    {
        OnRefreshFixTarget();
    }

    public void OnClickBuffItem()
    {
        UIManager.Instance.OpenWindow<BuffItemWindow>();
    }

    /// <summary>
    /// Both label methods write mLabAotoName. OnOpenWindow picks the one that fits the stage, and
    /// each change event calls its matching method.
    /// </summary>
    protected void OnRefreshAoToInfo()
    {
        mLabAotoName.text = LanguageManager.Instance.GetLanguage(PlayerInfo.instance.isAotoCombat ? 840 : 839);
    }

    protected void OnRefreshFixTarget()
    {
        mLabAotoName.text = LanguageManager.Instance.GetLanguage(PlayerInfo.instance.isFixTarget ? 891 : 890);
    }

    protected void OnRefreshAotoCombatCount()
    {
        // Shows the used count over the daily maximum, for example 3/10.
        mLabAotoCombatCount.text = PlayerInfo.instance.aoCombatCount+"/"+PlayerInfo.instance.maxDayAotoCombatCount;
    }

    void OnScreenSizeChanged()
    {
        RefreshOpDirection();
    }

    void OnOpDirectionTypeChange(bool _value)
    {
        RefreshOpDirection();
    }

    private void AlphaPreviewUp()
    {
        // Fades from 0.3 to 1 over 1.5 seconds, then its completion callback starts
        // AlphaPreviewDown, which fades back and calls this again. The null checks cover sprites
        // left unassigned.
        Curve.StartCurve(this.gameObject, mUpCurveID, Ease.Type.Smooth, 0.3f, 1f, 1.5f,
            (float v) =>
            {
                if (mSprTweenBk0 != null)
                {
                    mSprTweenBk0.alpha = v;
                }
                if (mSprTweenBk1 != null)
                {
                    mSprTweenBk1.alpha = v;
                }
            },
            () =>
            {
                if (this.hasOpen)
                {
                    AlphaPreviewDown();
                }
            });
    }

    private void AlphaPreviewDown()
    {
        Curve.StartCurve(this.gameObject, mDownCurveID, Ease.Type.Smooth, 1f, 0.3f, 1.5f,
           (float v) =>
           {
               if (mSprTweenBk0!= null)
               {
                    mSprTweenBk0.alpha = v;
               }
               if (mSprTweenBk1 != null)
               {
                   mSprTweenBk1.alpha = v;
               }
           },
           () =>
           {
               if (this.hasOpen)
               {
                   AlphaPreviewUp();
               }
           });
    }

    [SerializeField]
    Transform mTrAds;
    [SerializeField]
    UILabel mLabAdCD;
    bool mbCDAds = false;
    void RefreshAds()
    {       
        // The ad button shows only past floor 1, in the town stage, and while today's ad reward
        // count is below the configured daily limit. mbCDAds marks a running cooldown so that
        // UpdateAds keeps ticking the label.
        if (PlayerInfo.instance.highestFloor > 1 
            && PlayerStage.Instance.stageType == StageType.TownStage
            && IapManager.GetInst().adRewardCount < GameParamData.Instance.protectAdsDayLimitCount)
        {
            Utils.SetActive(mTrAds, true);
            int cd = AdsManager.Instance.adCD;
            if (cd <= 0)
            {
                mbCDAds = false;
                mLabAdCD.text = LanguageManager.Instance.GetLanguage(1);
            }
            else
            {
                mbCDAds = true;
                mLabAdCD.text = (cd/60).ToString()+":"+ Utils.ToDoubleZeroString(cd%60);
            }
        }
        else
        {
            mbCDAds = false;
            Utils.SetActive(mTrAds, false);
        }
    }

    void UpdateAds()
    {
        // Polls only while a cooldown runs. Once cd reaches zero, RefreshAds clears mbCDAds and
        // shows the ready text.
        if (mbCDAds)
        {
            int cd = AdsManager.Instance.adCD;
            if (cd <= 0)
            {
                RefreshAds();
            }
            else
            {
                mLabAdCD.text = (cd/60).ToString() + ":" + Utils.ToDoubleZeroString(cd%60);
            }
        }
    }

    public void OnClickAds()
    {
        // During a cooldown a notice is shown instead of an ad.
        if (mbCDAds)
        {
            GameNotice.ShowNotcie(5);
        }
        else
        {
            AdsManager.Instance.ShowRewardedAd(AdsBase.AdRewardType.MONEY);
        }
    }

    #region walk
    protected void OnClickWalk(GameObject _go)
    {
        // Clicks are refused with a notice while auto-combat runs in training.
        if (PlayerInfo.instance.isAotoCombat && GameUtils.IsTrian())
        {
            GameNotice.ShowNotcie(150);
            return;
        }
        int para = (int)_go.GetComponent<UIEventListener>().parameter;
        if (PlayerStage.Instance.player.actionDirectionOpMove != null)
        {
            PlayerStage.Instance.player.actionDirectionOpMove((MoveDirection)para);
        }
    }

    /// <summary>
    /// Hold state for the walk buttons. mbPressMove means a direction is sent every frame.
    /// mTempTimeMove is a timestamp that arms holding after a press and is 0 when idle.
    /// mTempMousePosition is the screen point of mTrWalkCenter, used as the drag origin.
    /// </summary>
    bool mbPressMove = false;
    float mTempTimeMove = 0;
    Vector3 mTempMousePosition;
    MoveDirection mPressMoveDirection;

    bool pressMove
    {
        get
        {
            return mbPressMove;
        }
        // Turning holding off zeroes the timestamp, which keeps OnUpdateWalk's re-arm branch idle.
        // Turning it on records the drag origin and shows the current direction's button as
        // pressed.
        set
        {
            mbPressMove = value;
            if (!mbPressMove)
            {
                mTempTimeMove = 0;
            }
            else
            {
                mTempMousePosition = UICamera.currentCamera.WorldToScreenPoint(mTrWalkCenter.position);
                mListButton[(int)pressMoveDirection].SetState(UIButtonColor.State.Pressed, true);
            }
        }
    }

    MoveDirection pressMoveDirection
    {
        get
        {
            return mPressMoveDirection;
        }
        set
        {
            // Acts only on a change: the old button returns to Normal and the new one shows
            // Pressed, so at most one walk button is highlighted.
            if (mPressMoveDirection != value)
            {
                mListButton[(int)mPressMoveDirection].SetState(UIButtonColor.State.Normal, true);
                mPressMoveDirection = value;
                mListButton[(int)mPressMoveDirection].SetState(UIButtonColor.State.Pressed, true);
            }
        }
    }

    protected void OnPressWalk(GameObject _go, bool _state)
    {
        int para = (int)_go.GetComponent<UIEventListener>().parameter;
        // A press stamps the time, and on the next frame OnUpdateWalk sees a nonzero stamp and
        // turns pressMove on. A release stops holding at once.
        if (_state)
        {
            mTempTimeMove = Time.realtimeSinceStartup;
            pressMoveDirection = (MoveDirection)para;
        }
        else
        {
            pressMove = false;
        }
    }

    /// <summary>
    /// Starting a drag on a button enables holding immediately, without waiting for the next
    /// update.
    /// </summary>
    protected void OnDragStartWalk(GameObject _go)
    {
        int para = (int)_go.GetComponent<UIEventListener>().parameter;
        pressMoveDirection = (MoveDirection)para;
        pressMove = true;
    }

    protected void OnUpdateWalk()
    {
        // A left-button release anywhere ends holding and clears the highlight, even if it
        // happened away from the walk buttons.
        if (Input.GetMouseButtonUp(0))
        {
            pressMove = false;
            mListButton[(int)pressMoveDirection].SetState(UIButtonColor.State.Normal, true);
        }
        if (!mbLimitMove)
        {
            if (pressMove)
            {
                if ((Time.realtimeSinceStartup - mTempTimeMove) >= 0f)
                {
                    Vector3 mousePos = Input.mousePosition;
                    // The direction is re-chosen only when the pointer is more than 10 pixels from
                    // the origin in Manhattan distance (for example, 6 right and 5 up gives 11).
                    // Closer than that, the previous direction is kept.
                    if (Math.Abs(mousePos.x - mTempMousePosition.x) + Math.Abs(mousePos.y - mTempMousePosition.y) > 10)
                    {
                        // Atan2 gives the angle in radians, split into quadrants at 0 and plus or
                        // minus pi/2. For example, offset (20, 5) gives about 0.24, so Forward;
                        // (-20, 5) about 2.90, so Left; (-20, -5) about -2.90, so Backward; (20,
                        // -5) about -0.24, so Right.
                        float len = Mathf.Atan2(mousePos.y - mTempMousePosition.y, mousePos.x - mTempMousePosition.x);
                        if (len > 0)
                        {
                            if (len > 1.5707964f)
                            {
                                pressMoveDirection = MoveDirection.Left;
                            }
                            else
                            {
                                pressMoveDirection = MoveDirection.Forward;
                            }

                        }
                        else
                        {
                            if (len < -1.5707964f)
                            {
                                pressMoveDirection = MoveDirection.Backward;
                            }
                            else
                            {
                                pressMoveDirection = MoveDirection.Right;
                            }
                        }
                    }
                    // While holding, the player callback, if attached, runs every frame with the
                    // last chosen direction.
                    if (PlayerStage.Instance.player.actionDirectionOpPress != null)
                    {
                        PlayerStage.Instance.player.actionDirectionOpPress(pressMoveDirection);
                    }
                    mTempTimeMove = Time.realtimeSinceStartup;
                }
            }
            else
            {
                // A stamp above zero means OnPressWalk recorded a press but holding is not on yet;
                // this turns it on.
                if (mTempTimeMove > float.Epsilon)
                {
                    if ((Time.realtimeSinceStartup - mTempTimeMove) >= 0f)
                    {
                        pressMove = true;
                    }
                }
            }
        }

    }

    #endregion

}
