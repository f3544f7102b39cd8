/*
 * Models one battle character and handles two jobs: walking a tile path in real time, and building
 * turn-based combat as trees of pooled perform nodes that play back later. OnUpdate runs the
 * pending background node, then UpdateMovement steps the actor toward the current path node each
 * frame; MoveTo and ToStandOrigin set up that path. Combat starts in PerformAttackNode or
 * AttackOne and flows through PerformStartAttack, PerformAttack, PerformAttackImpact,
 * PerformHeadTextNode and PerformDeath. At each stage, ability impacts and buff impacts can add
 * child nodes or change damage by ref. While nodes are built, tallyBook holds the running hp,
 * tile, sleep and death flags, separate from the live values in actorInfo. AddBuff and RemoveBuff
 * keep the buffImpact list in step with actorInfo's own buff records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏角色模型(武将&士兵)
/// </summary>
public class Actor : ActorModel
{
    /// <summary>
    /// 当前节点下标
    /// </summary>
    private int nodeIndex;
    /// <summary>
    /// 寻路路径
    /// </summary>
    protected List<XyNode> mListPath;
    /// <summary>
    /// 脚底阴影对象
    /// </summary>
    private SpriteCanvas mCanvasShadow;
    /// <summary>
    /// 角色属性信息
    /// </summary>
    public ActorInfo actorInfo;
    /// <summary>
    /// 临时记数
    /// </summary>
    public TallyBook tallyBook = new TallyBook();

    #region 事件响应
    /// <summary>
    /// 额外敌人变化
    /// </summary>
    public Action<List<Actor>> additionEnemyChange;
    #endregion

    /// <summary>
    /// 是否假死
    /// </summary>
    public bool spuriousDeath;
    /// <summary>
    /// 不动
    /// </summary>
    public int immobility;
    /// <summary>
    /// 持续显示的特效
    /// </summary>
    protected List<ParticleCtrl> effectShowList = new List<ParticleCtrl>();
    /// <summary>
    /// 技能列表
    /// </summary>
    public List<AbilityImpact> abilityImpacts = new List<AbilityImpact>();
    /// <summary>
    /// Active buff impacts. AddBuff and RemoveBuff update this list together with actorInfo's buff
    /// records, so the two views stay matched.
    /// </summary>
    public List<BuffImpact> buffImpact = new List<BuffImpact>();

    /// <summary>
    /// When set, PerformChaoFengNode makes this actor attack puppeter.actor once and then clears
    /// the field. ChangeScene also clears it.
    /// </summary>
    public Puppeter puppeter;
    /// <summary>
    /// 后台播放节点
    /// </summary>
    private ExcuteNode excuteNode;
    /// <summary>
    /// 是否在睡眠状态
    /// </summary>
    protected bool mSleep;
    /// <summary>
    /// 是否在移动中
    /// </summary>
    protected bool mMovingTo;

    /// <summary>
    /// Resets per-spawn state, attaches the shadow and binds tallyBook to this actor. OnActorDeath
    /// is registered for both ActorDeath and CatchMob, so either event reaches OnActorRemove for
    /// another actor.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        ShowShadow();
        spuriousDeath = false;
        immobility = 0;
        tallyBook.SetActor(this);
        RegisterEvent(GeneratorType.ActorDeath, OnActorDeath);
        RegisterEvent(GeneratorType.CatchMob, OnActorDeath);
    }

    /// <summary>
    /// Subscribes to ability level changes first, then creates an impact for each ability whose
    /// sumLevel is above 0. An ability at level 0 gets its impact later, through
    /// OnAbilityInfoUpdate, once its level rises. Does nothing when actorInfo is null.
    /// </summary>
    protected void InitAbilityImpact()
    {
        if (actorInfo != null)
        {
            actorInfo.actionAbilityInfoLevelUpdata += OnAbilityInfoUpdate;
            foreach (AbilityInfo info in actorInfo.GetAbilitys().Values)
            {
                if (info.sumLevel > 0)
                {
                    AddImpact(AbilityImpactGet.GenerateAbilityImpact(info, this));
                }
            }
        }

    }
    /// <summary>
    /// 是否在移动中
    /// </summary>
    public bool isMoving
    {
        get
        {
            return mMovingTo;
        }
        set
        {
            // Reacts only to a real change. Setting true twice therefore does not restart the
            // looping "move" sound; true starts it and false stops it.
            if (mMovingTo != value)
            {
                mMovingTo = value;
                if (mMovingTo)
                {
                    AudioSourceManager.Instance.PlaySound("move", true);
                }
                else
                {
                    AudioSourceManager.Instance.Stop(AudioLayer.Sound, "move");
                }
            }
        }
    }

    /// <summary>
    /// 寻路状态
    /// </summary>
    private FindingPathState mFindingPathState;
    /// <summary>
    /// Read-only outside this class. Start means a walk is under way; Arrive is set at the end of
    /// the path, at a blocked next node, or when already on the home tile; Destroy sets Failure if
    /// the walk was still running.
    /// </summary>
    public FindingPathState findingPathState
    {
        get { return mFindingPathState; }
    }
    /// <summary>
    /// 角色HP
    /// </summary>
    public virtual int hp
    {
        // Reads and writes actorInfo directly. This is the live value, not tallyBook.curHp, which
        // the node-building code changes instead.
        get { return actorInfo.hp; }
        set { actorInfo.hp = value; }
    }
    /// <summary>
    /// 角色最大Hp
    /// </summary>
    public virtual int maxHp
    {
        get
        {
            // Spurious death caps the reported maximum at 1, whatever actorInfo holds.
            if (spuriousDeath)
            {
                return 1;
            }
            return actorInfo.maxHp;
        }
    }
    /// <summary>
    /// 角色mp
    /// </summary>
    public virtual int mp
    {
        get { return actorInfo.mp; }
        // Negative values are clamped to 0: setting -5 stores 0.
        set { actorInfo.mp = Mathf.Max(0, value); }
    }
    /// <summary>
    /// 角色最大mp
    /// </summary>
    public virtual int maxMp
    {
        get { return actorInfo.maxMp; }
    }
    /// <summary>
    /// 攻击类型
    /// </summary>
    public virtual AttackType attackType
    {
        get
        {
            return AttackType.Common;
        }
    }
    /// <summary>
    /// 攻击目标阵营
    /// </summary>
    public virtual AttackTargetCamp targetCamp
    {
        get
        {
            // Mobs target the enemy camp; every other scene object type targets partners.
            if (sceneObjType == SceneObjType.Mob)
            {
                return AttackTargetCamp.enemy;
            }
            return AttackTargetCamp.partner;
        }
    }

    /// <summary>
    /// 是否可以处于被攻击状态
    /// </summary>
    /// <returns></returns>
    public bool CanBeAttack(bool _ignoreSleep = false)
    {
        // An actor whose tally is dead can never be attacked. Otherwise a sleeping tally blocks
        // attacks unless _ignoreSleep is true: with sleep set, CanBeAttack() is false and
        // CanBeAttack(true) is true.
        if (tallyBook.isDeath)
        {
            return false;
        }
        return _ignoreSleep || !tallyBook.sleep;
    }

    /// <summary>
    /// 攻击范围
    /// </summary>
    public virtual int attackRange
    {
        get
        {
            return 1;
        }
    }

    /// <summary>
    /// 是否死亡
    /// </summary>
    public bool isDie
    {
        get
        {
            // Uses the live hp from actorInfo, so it can differ from tallyBook.isDeath while
            // queued nodes have not yet played.
            return hp <= 0;
        }
    }

    /// <summary>
    /// 是否眩晕状态
    /// </summary>
    public bool dizziness
    {
        get
        {
            // Scans for the first buff whose status is JiYun; the result matches
            // HasBuff(BuffStatus.JiYun).
            for (int i = 0; i < buffImpact.Count; i++)
            {
                if (buffImpact[i].buffInfo.buffStatus == BuffStatus.JiYun)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// 是否为麻痹状态
    /// </summary>
    public bool isMabi
    {
        get { return HasBuff(BuffStatus.MaBi); }
    }
    /// <summary>
    /// 是否为沉默状态
    /// </summary>
    public bool isChenMo
    {
        get { return HasBuff(BuffStatus.ChenMo); }
    }
    /// <summary>
    /// 是否为混乱状态
    /// </summary>
    public bool isHunLuan
    {
        get { return HasBuff(BuffStatus.HunLuan); }
    }

    /// <summary>
    /// 角色高度
    /// </summary>
    public float actorHight
    {
        get
        {
            // Returns 0 when there is no canvas. ShowEffect by ActorPlace then places top and
            // center effects at the feet.
            if (actorCanvas != null)
            {
                return actorCanvas.hight;
            }
            return 0;
        }
    }
    /// <summary>
    /// 头顶坐标
    /// </summary>
    public Vector3 headPoint
    {
        get
        {
            if (actorCanvas != null)
            {
                // Local position of the head transform, used as the effect height in
                // PerformChaoFengNode. It is zero when the canvas is missing.
                return actorCanvas.headTrasn.localPosition;
            }
            return Vector3.zero;
        }
    }
    /// <summary>
    /// 种族
    /// </summary>
    public virtual int race
    {
        get
        {
            return 0;
        }
    }
    /// <summary>
    /// 移动方式
    /// </summary>
    public virtual MoveType moveType
    {
        get { return MoveType.normal; }
    }
    /// <summary>
    /// 速度
    /// </summary>

    public static float moveSpeed = 8;
    /// <summary>
    /// 动作速度
    /// </summary>
    public static float animationSpeed = 1.0f;

    /// <summary>
    /// 忽略中毒
    /// </summary>
    public bool ignoreZhongDu
    {
        get { return actorInfo.ignoreZhongDu; }
    }

    /// <summary>
    /// 忽略击杀
    /// </summary>
    public bool ignoreAllKill
    {
        get { return actorInfo.ignoreAllKill; }
    }

    /// <summary>
    /// 角色移动
    /// </summary>
    /// <param name="_curPath">寻路的路线</param>
    public void MoveTo(List<XyNode> _curPath)
    {
        // A null path does not simply stop the actor. It returns the actor to its own tile through
        // ToStandOrigin, standing at once if already there.
        if (_curPath == null)
        {
            ToStandOrigin();
            return;
        }
        isMoving = true;
        mListPath = _curPath;

        // With two or more nodes, this decides whether the first node can be skipped. A one-node
        // path never walks to that node; ToStandOrigin sends the actor to xPos/yPos instead.
        if (mListPath.Count > 1)
        {
            mFindingPathState = FindingPathState.Start;
            Vector3 curP = PlayerStage.Instance.CoordinateToPostion(mListPath[0].x, mListPath[0].y);

            Vector3 nextP = PlayerStage.Instance.CoordinateToPostion(mListPath[1].x, mListPath[1].y);

            // dir is the path's first segment and dir2 runs from the current position to node 1. A
            // dot product in [0.99, 1.01] means the actor already lies on that line, so it heads
            // straight for node 1. Example: path (0,0)->(1,0) with the actor halfway along gives
            // dot 1 and nodeIndex 1; an actor off to one side gives a smaller dot and walks to
            // node 0 first.
            Vector3 dir = (nextP - curP).normalized;

            Vector3 dir2 = (nextP - position).normalized;
            float value = Vector3.Dot(dir, dir2);

            if (value <= 1.01f && value >= 0.99f)
            {
                nodeIndex = 1;
            }
            else
            {
                nodeIndex = 0;
            }
        }
        else
        {
            nodeIndex = 0;
            ToStandOrigin();
        }
    }
    /// <summary>
    /// Does not freeze the actor where it is. If it is off its tile centre, it walks back; if it is
    /// on it, it plays "stand".
    /// </summary>
    public void StopMove()
    {
        ToStandOrigin();
    }
    /// <summary>
    /// 回调remove处理
    /// </summary>
    public override void Destroy()
    {
        // Effects with a positive duration are detached from the actor so they can finish by
        // themselves. Those with duration 0 go straight back to the pool; the list is then
        // cleared.
        base.Destroy();

        RevertShadow();
        for (int i = 0; i < effectShowList.Count; ++i)
        {
            if (effectShowList[i] != null)
            {
                if (effectShowList[i].duration > 0)
                {
                    effectShowList[i].transform.parent = null;
                }
                else
                {
                    PoolCtrl.Revert(effectShowList[i]);
                }
            }
        }
        effectShowList.Clear();

        // Marks an unfinished walk as Failure, so anything polling findingPathState does not wait
        // for an arrival that will never come.
        if (mFindingPathState == FindingPathState.Start)
        {
            mFindingPathState = FindingPathState.Failure;
        }
        // Each ability is disabled before the list is cleared, and buffs are ended through
        // ClearBuff. The level-update handler is unsubscribed last, so a destroyed actor stops
        // adding impacts.
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            abilityImpacts[i].AbilityDisable();
        }
        abilityImpacts.Clear();
        ClearBuff();


        if (actorInfo != null)
        {
            actorInfo.actionAbilityInfoLevelUpdata -= OnAbilityInfoUpdate;
        }
    }
    /// <summary>
    /// 角色死亡
    /// </summary>
    public virtual void OnDeath()
    {
        // Sets live hp to 0 before firing ActorDeath, so listeners, including other actors'
        // OnActorDeath, already see isDie as true.
        hp = 0;
        EventGenerator.FireEvent(GeneratorType.ActorDeath, this);
    }

    /// <summary>
    /// 执行攻击
    /// </summary>
    public virtual void OnAttack()
    {
        EventGenerator.FireEvent(GeneratorType.ActorAttack, this);
    }

    /// <summary>
    /// 执行受伤
    /// </summary>
    public virtual void OnHurt()
    {
        EventGenerator.FireEvent(GeneratorType.ActorHurt, this);
    }

    /// <summary>
    /// 触发假死
    /// </summary>
    public virtual void OnSpuriousDeath()
    {
    }
    /// <summary>
    /// 假死恢复
    /// </summary>
    public virtual void OnRecoverSpuriousDeath()
    {
    }

    /// <summary>
    /// 清除buff光环
    /// </summary>
    public void ClearBuff()
    {
        // Ends each buff directly instead of going through RemoveBuff. OnRemoveBuff and the JiYun
        // OnEndStunning hooks therefore do not run, and actorInfo's buffs are cleared in bulk
        // afterwards.
        for (int i = 0; i < buffImpact.Count; ++i)
        {
            buffImpact[i].EndBuff();
        }
        buffImpact.Clear();
        if (actorInfo != null)
        {
            actorInfo.ClearBuff();
        }
    }

    /// <summary>
    /// 马上回到指定的坐标位置
    /// </summary>
    private void ToStandOrigin()
    {
        //重新寻找立足点
        if (IsStandOrigin())
        {
            // Already within reach of its tile centre: stop, face moveDir and report Arrive.
            isMoving = false;
            PlayAnimation(moveDir, "stand", 1.0f, null);
            mFindingPathState = FindingPathState.Arrive;
        }
        else
        {
            // Otherwise a one-node path to the actor's own tile is built, and UpdateMovement walks
            // it back there.
            nodeIndex = 0;
            isMoving = true;

            mListPath = new List<XyNode>();

            mListPath.Add(new XyNode(xPos, yPos));
            mFindingPathState = FindingPathState.Start;
        }

    }

    /// <summary>
    /// 是否已经站在该位置
    /// </summary>
    private bool IsStandOrigin()
    {
        // A squared distance of 0.04 equals a real distance of 0.2, the same arrival radius
        // UpdateMovement uses.
        return (PlayerStage.Instance.CoordinateToPostion(xPos, yPos) - position).sqrMagnitude <= 0.04f;
    }

    /// <summary>
    /// 更新移动
    /// </summary>
    private void UpdateMovement()
    {
        // 下一步的坐标
        if (mListPath != null && mListPath.Count > 0 && isMoving)
        {
            // nodeIndex stays inside the list while moving, because reaching Count sets isMoving
            // to false before the index can be read again.
            XyNode node = mListPath[nodeIndex];
            Vector3 toPosition = PlayerStage.Instance.CoordinateToPostion(node.x, node.y);
            Vector3 sqVec = toPosition - position;
            // Within 0.2 units the actor snaps exactly onto the node, and the canvas is moved with
            // it so the sprite does not lag behind.
            if (sqVec.sqrMagnitude <= 0.04f)
            {
                position = toPosition;
                canvas.transform.position = position;
                nodeIndex++;
                if (nodeIndex == mListPath.Count)
                {
                    isMoving = false;
                    PlayAnimation(moveDir, "stand", 1.0f, null);
                    mFindingPathState = FindingPathState.Arrive;
                }
                else
                {
                    XyNode nextNode = mListPath[nodeIndex];
                    // If the next node is not walkable for this actor, the walk ends on the
                    // current node. It is still reported as Arrive, not Failure.
                    if (!PlayerStage.Instance.GetWalkable(nextNode.x, nextNode.y, this))
                    {
                        isMoving = false;
                        PlayAnimation(moveDir, "stand", 1.0f, null);
                        mFindingPathState = FindingPathState.Arrive;
                    }
                }
            }
            else
            {
                // The facing and move clip are refreshed every frame from the direction of travel,
                // so a turn at a node updates the sprite right away.
                Vector3 nDir = (toPosition - position).normalized;
                Vector3 v = nDir * Time.deltaTime * moveSpeed;
                moveDir = Utils.ToSpriteDirection(nDir);
                PlayAnimation(moveDir, GetMoveClipName(), 1.0f, null);
                // Keeps the actor from overshooting. Example: a slow frame with deltaTime 0.05
                // gives a step of 0.4 units; if 0.3 units remain, the step's squared length 0.16
                // is at least 0.09, so the actor lands exactly on the node.
                if (v.sqrMagnitude >= sqVec.sqrMagnitude)
                {
                    position = toPosition;
                    canvas.transform.position = position;
                }
                else
                {
                    position += v;
                    canvas.transform.position = position;
                }
            }
        }
    }

    /// <summary>
    /// Public entry point driven from outside; it forwards to the overridable Update.
    /// </summary>
    public void OnUpdate()
    {
        Update();
    }
    /// <summary>
    /// 更新
    /// </summary>
    protected virtual void Update()
    {
        if (excuteNode != null)
        {
            // The background node runs before movement each frame. Any result other than Success
            // or Failure keeps the node for the next frame.
            ActionResult result = excuteNode.RunNode();

            if (result == ActionResult.Success || result == ActionResult.Failure)
            {
                NodePool.ReplacePool(excuteNode);
                excuteNode = null;
            }
        }
        UpdateMovement();
    }

    /// <summary>
    /// 执行节点动作
    /// </summary>
    /// <param name="_eccuteNode"></param>
    public void ExcuteNode(ExcuteNode _eccuteNode)
    {
        // Replacing a node returns the old one to the pool even if it has not finished, so only
        // the newest node keeps running.
        if (excuteNode == null)
        {
            excuteNode = _eccuteNode;
        }
        else
        {
            NodePool.ReplacePool(excuteNode);
            excuteNode = _eccuteNode;
        }

    }

    public ExcuteNode GetExcuteNode()
    {
        return excuteNode;
    }

    #region  影子资源
    /// <summary>
    /// 显示脚下影子
    /// </summary>
    protected void ShowShadow()
    {
        // Runs only while no shadow exists. It removes any Collider from the pooled canvas, sets
        // half alpha, and parents the shadow under the actor's canvas so it moves with it.
        if (mCanvasShadow == null)
        {
            mCanvasShadow = SpriteCanvasPool.Instance.GetSpriteCanvas("newsence", "shadow");
            Collider col = mCanvasShadow.GetComponent<Collider>();
            if (col != null)
            {
                GameObject.Destroy(col);
            }
            mCanvasShadow.color = new Color(1, 1, 1, 0.5f);
            Utils.SetTransParent(mCanvasShadow.gameObject, canvas.transform);
            mCanvasShadow.SetObstacleLayer(this, CanvasWeight.Weight0);
        }
    }
    /// <summary>
    /// 移除脚底影子
    /// </summary>
    protected void RevertShadow()
    {
        if (mCanvasShadow != null)
        {
            // Nulling the field after pooling lets a later ShowShadow fetch a fresh shadow.
            PoolCtrl.Revert(mCanvasShadow);
            mCanvasShadow = null;
        }
    }
    #endregion

    #region 战斗工具

    /// <summary>
    /// 在角色头上显示战斗数字
    /// </summary>
    /// <param name="_value">飘字上显示的值</param>
    /// <param name="_color">飘字颜色</param>
    /// <param name="_moveType">飘字方向</param>
    /// <param name="_size">飘字大小</param>
    public void SetHurtValue(string _value, Color _color, HurtText.MoveType _moveType, int _size = 30)
    {
        // Does nothing when the actor has no canvas, so no floating text appears for actors that
        // are not shown.
        if (canvas != null)
        {
            HurtTextCtrl.AddText(this, _value, _color, _moveType, _size);
        }
    }
    /// <summary>
    /// 朝向指定角色
    /// </summary>
    /// <param name="_sceneObj"></param>
    public void FaceToObj(SceneObj _sceneObj)
    {
        Vector3 pos1 = this.position;
        Vector3 pos2 = _sceneObj.position;
        // Snaps the vector toward the target to a sprite direction with Utils.ToSpriteDirection
        // and stores it in moveDir, so later "stand" and move clips use the same facing.
        moveDir = Utils.ToSpriteDirection(pos2 - pos1);
        actorCanvas.SetCurveDirection(moveDir);
    }

    /// <summary>
    /// 朝向指定世界坐标点
    /// </summary>
    /// <param name="_point"></param>
    public void FaceToObj(Vector3 _point)
    {
        Vector3 pos1 = this.position;
        Vector3 pos2 = _point;
        moveDir = Utils.ToSpriteDirection(pos2 - pos1);
        actorCanvas.SetCurveDirection(moveDir);
    }

    /// <summary>
    /// 随机朝向
    /// </summary>
    public void RandomDir()
    {
        // The integer Random.Range excludes its upper bound, so this picks one of the four values
        // 0 to 3. It uses SetDirection, not SetCurveDirection as FaceToObj does.
        moveDir = (MoveDirection)UnityEngine.Random.Range(0, 4);
        actorCanvas.SetDirection(moveDir);
    }

    /// <summary>
    /// 执行行为AI
    /// </summary>
    /// <param name="_actor">主目标</param>
    public virtual PerformNode ExecuteBehavior(Actor _actor)
    {
        // The base actor has no behaviour AI and returns null.
        return null;
    }
    /// <summary>
    /// 获得角色属性
    /// </summary>
    /// <param name="_propertyType">属性类型</param>
    public virtual int GetProperty(PropertyType _propertyType)
    {
        if (actorInfo != null)
        {
            // Sums every part of the property. Without actorInfo it returns 0, so in
            // PerformAttackImpact such an actor has zero dodge, hit and critical.
            return actorInfo.GetProperty(_propertyType, PropertyPart.all);
        }
        return 0;
    }

    public virtual int GetBuildIngDamage(BuildingSkillType _type)
    {
        if (actorInfo != null)
        {
            // Same fallback as GetProperty: 0 when actorInfo is missing.
            return actorInfo.GetBuildIngDamage(_type);
        }
        return 0;
    }
    #endregion

    #region 电塔受击逻辑
    /// <summary>
    /// Holds the effect shown by ShowElectricShock so that HideElectricShock can remove exactly
    /// that instance.
    /// </summary>
    private ParticleCtrl dianta_hit;

    public virtual void ShowElectricShock()
    {
        if (actorCanvas != null)
        {
            // Plays the shock effect at foot height and hides the model, so only the effect is
            // visible until HideElectricShock runs.
            dianta_hit = ShowEffect(ActorPlace.bottom, "dianta_hit");
            actorCanvas.actorFBX.gameObject.SetActive(false);
        }
    }

    public virtual void HideElectricShock()
    {
        if (actorCanvas != null)
        {
            // Shows the model again and forces "stand". The effect is removed through HideEffect,
            // which also drops it from effectShowList, and the field is cleared.
            actorCanvas.actorFBX.gameObject.SetActive(true);
            ForcePlayAnimation("stand");
        }
        if (dianta_hit != null)
        {
            HideEffect(dianta_hit);
            dianta_hit = null;
        }
    }
    #endregion

    /// <summary>
    /// Starts from 1 for the basic swing and adds each ability's extra count. Example: two
    /// abilities returning 1 and 0 give 2 swings. PerformAttackNode computes the same total inline.
    /// </summary>
    public int CalculationAttackCount()
    {
        int count = 1;
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            count += abilityImpacts[i].StartAttackCount();
        }
        return count;
    }
    /// <summary>
    /// Builds one ParallelNode with every consequence of a single hit on _hurter. Hitting a mob
    /// wakes nearby sleepers; then come the dodge roll, the critical roll, damage calculation and
    /// adjustment by both sides, weapon passives, damage sharing, hurt hooks, floating text with
    /// tally hp and death, weapon procs and buff clean-up. Returns null only when the target's
    /// tally is already dead; a dodge returns early with just the miss nodes.
    /// </summary>
    public PerformNode PerformAttackImpact(Actor _hurter, float _hurtRatio = 1.0f, bool _ignoreMiss = false)
    {
        if (_hurter.tallyBook.isDeath)
        {
            return null;
        }
        ParallelNode result = NodePool.GetNode<ParallelNode>();
        if (_hurter.sceneObjType == SceneObjType.Mob)
        {
            // Sleeping mobs in range of the target's tally tile get their tally sleep flag cleared
            // right away, so later hits built in the same turn do not wake them twice. Each gets
            // an ActorSleepNode for playback.
            PlayerStage.Instance.GetSceneObjByRange(_hurter.tallyBook.curXpos, _hurter.tallyBook.curYpos, 3, 1, SceneObjType.Mob, (obj) =>
            {
                Mob a = obj as Mob;
                if (a != null)
                {
                    if (a.tallyBook.sleep)
                    {
                        a.tallyBook.sleep = false;
                        ActorSleepNode node = NodePool.GetNode<ActorSleepNode>();
                        node.SetSleep(a, true);
                        result.AddNode(node);
                    }
                }
            });
        }
        HurtText.MoveType moveType = Utils.GetHeadDir(this, _hurter);
        if (!_ignoreMiss)
        {
            // Every ability's IgnoreMess is called, with no early break. If any returns true, the
            // dodge roll is skipped.
            bool ignoreMiss = false;
            for (int i = 0; i < abilityImpacts.Count; ++i)
            {
                if (abilityImpacts[i].IgnoreMess(_hurter))
                {
                    ignoreMiss = true;
                }
            }
            if (!ignoreMiss)
            {
                // The dodge chance is the target's dodge minus this actor's hit, on a scale of
                // NumberConst.TENTHOUSAND. Example: dodge 1500 and hit 500 give 1000, so the
                // attack misses when the roll in [0, NumberConst.TENTHOUSAND) is below 1000. A
                // difference of 0 or less never misses.
                int fvalue = _hurter.GetProperty(PropertyType.Dodge) - GetProperty(PropertyType.Hit);
                if (fvalue > 0 && UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < fvalue)
                {
                    //miss节点
                    HeadTextNode node = NodePool.GetNode<HeadTextNode>();
                    node.SetHeadText(_hurter, "Miss", Color.red, moveType, 35);
                    PerformNode subNode = null;
                    // A miss ends the hit here: no damage, critical or ability hooks run. Only the
                    // "Miss" text and any dodge nodes from the target's abilities are returned.
                    _hurter.PerformDodge(this, out subNode);
                    if (subNode != null)
                    {
                        result.AddNode(node);
                        result.AddNode(subNode);
                        return result;
                    }
                    result.AddNode(node);
                    return result;
                }
            }
        }
        //执行暴击
        float critical = (GetProperty(PropertyType.Critical) - _hurter.GetProperty(PropertyType.KangBao)) / 10000.0f;
        bool onCritial = UnityEngine.Random.Range(0f, 1.0f) <= critical;
        // OnHitTarget hooks run before any damage is calculated, so they add nodes but cannot see
        // the damage value.
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            PerformNode subNode = null;
            abilityImpacts[i].OnHitTarget(_hurter, out subNode);
            if (subNode != null)
            {
                result.AddNode(subNode);
            }
        }
        //计算伤害，修正伤害
        DamageValue damageValue = Utils.DamageCalculate(this, _hurter, onCritial, _hurtRatio);
        // Damage is adjusted by ref in a fixed order: this actor's abilities, then the target's
        // abilities, then the target's buffs. Each step sees the changes made before it.
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            PerformNode subNode = null;
            abilityImpacts[i].ReCalculateDamageByAttacker(_hurter, ref damageValue, out subNode);
            if (subNode != null)
            {
                result.AddNode(subNode);
            }
        }
        for (int i = 0; i < _hurter.abilityImpacts.Count; ++i)
        {
            PerformNode subNode = null;
            _hurter.abilityImpacts[i].ReCalculateDamageByHuert(this, ref damageValue, out subNode);
            if (subNode != null)
            {
                result.AddNode(subNode);
            }
        }
        for (int i = 0; i < _hurter.buffImpact.Count; ++i)
        {
            PerformNode subNode = null;
            _hurter.buffImpact[i].ReCalculateDamageByHuert(this, ref damageValue, out subNode);
            if (subNode != null)
            {
                result.AddNode(subNode);
            }
        }
        // A critical hit runs OnCritical hooks with the already adjusted damage. Buffs marked to
        // clear on a critical are then removed, scanning backwards because RemoveBuff shrinks
        // buffImpact.
        if (onCritial)
        {
            for (int i = 0; i < abilityImpacts.Count; ++i)
            {
                PerformNode subNode = null;
                abilityImpacts[i].OnCritical(_hurter, damageValue, out subNode);
                if (subNode != null)
                {
                    result.AddNode(subNode);
                }
            }
            // 清除暴击类buff
            for (int i = buffImpact.Count - 1; i >= 0; --i)
            {
                if (buffImpact[i].buffInfo.clearType == BuffClearType.baoji)
                {
                    RemoveBuff(buffImpact[i]);
                }
            }
        }
        #region 武器被动
        //1.匕首 异常状态增伤
        WeaponType weaponType = GetWeaponType();
        if (weaponType == WeaponType.Bishou)
        {
            // Each of the target's ZhongDu, LiuXue and BaoZha statuses adds bishowBuffParam.
            // Physical damage then grows by physical × sum / 10000. Example: param 1000 with two
            // statuses gives 2000, so 500 physical gains 100 and becomes 600.
            int bishouBuffHurt = 0;
            // 有中毒
            if (_hurter.HasBuff(BuffStatus.ZhongDu))
            {
                bishouBuffHurt += GameParamData.Instance.bishowBuffParam;
            }
            // 有流血
            if (_hurter.HasBuff(BuffStatus.LiuXue))
            {
                bishouBuffHurt += GameParamData.Instance.bishowBuffParam;
            }
            // 有爆炸
            if (_hurter.HasBuff(BuffStatus.BaoZha))
            {
                bishouBuffHurt += GameParamData.Instance.bishowBuffParam;
            }
            // 增伤
            if (bishouBuffHurt > 0)
            {
                damageValue.physicalDamage += damageValue.physicalDamage * bishouBuffHurt / 10000;
            }
        }
        #endregion


        #region 武将共享伤害
        // Sharing applies only when the target is a Player and the stage's slave exists, is alive
        // by tally and has a HurtShareImpact with a positive rate.
        Actor shareActor = null;
        int shareRate = 0;
        if (_hurter is Player && PlayerStage.Instance.slave != null && !PlayerStage.Instance.slave.tallyBook.isDeath)
        {
            //hurter侍卫
            HurtShareImpact hurtShareImpact = PlayerStage.Instance.slave.GetAbilityImpact<HurtShareImpact>();
            if (hurtShareImpact != null)
            {
                shareRate = hurtShareImpact.GetShareRate();
                if (shareRate > 0)
                {
                    shareActor = PlayerStage.Instance.slave;
                }
            }
        }
        if (shareActor != null && shareRate > 0)
        {
            // The shared part is shown on the slave and taken from its tally hp through
            // PerformHeadTextNode. It is subtracted from damageValue before the target's own hurt
            // hooks run.
            DamageValue shareDamage = damageValue.GetRateDamageValue(shareRate);
            PerformHeadTextNode(result, shareActor, shareDamage);
            damageValue -= shareDamage;
        }
        #endregion
        PerformNode damageNode = null;
        // Lets the target's abilities, then its buffs, change the final damage by ref and add
        // their own nodes.
        _hurter.PerformHurt(this, ref damageValue, out damageNode);
        if (damageNode != null)
        {
            result.AddNode(damageNode);
        }
        //增加受伤事件
        EventGenerator.FireEvent<ParallelNode, Actor, DamageValue>(GeneratorType.TallyActorHurt, result, _hurter, damageValue);
        // Shows the numbers, subtracts the damage from the target's tally hp and appends the death
        // nodes if that hp runs out.
        PerformHeadTextNode(result, _hurter, damageValue);

        // OnEndHitTarget runs after tally hp has been reduced, so these hooks can check
        // tallyBook.isDeath on the target.
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            PerformNode subNode = null;
            abilityImpacts[i].OnEndHitTarget(_hurter, damageValue, out subNode);
            if (subNode != null)
            {
                result.AddNode(subNode);
            }
        }
        
        #region 武器触发效果
        if(weaponType == WeaponType.Hammer)
        {
            //锤子攻击时，眩晕敌方
            if (!_hurter.tallyBook.isDeath && (ProtectInt)UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < GameParamData.Instance.protectHammerXuanYunMobRate)
            {
                AddBuffNode node = NodePool.GetNode<AddBuffNode>();
                node.SetBuffInfo(_hurter, this, 2101, 1);
                result.AddNode(node);
                _hurter.tallyBook.isImmobility = true;
            }
            //锤子攻击时，眩晕自己
            if (!tallyBook.isDeath && (ProtectInt)UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < GameParamData.Instance.protectHammerXuanYunSelfRate)
            {
                AddBuffNode node = NodePool.GetNode<AddBuffNode>();
                node.SetBuffInfo(this, this, 2101, 1);
                result.AddNode(node);
                tallyBook.isImmobility = true;
            }
        }
        //双手剑攻击时，概率为自己添加buff
        else if (weaponType == WeaponType.DoubleSword)
        {
            // Proc roll for DoubleSword. The buff id comes from PlayerInfo, and 0 means no buff.
            // The node is always queued, but the tally records another layer only while live plus
            // pending layers stay below protectMaxOverlay.
            if (!tallyBook.isDeath && (ProtectInt)UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < GameParamData.Instance.protectDoubleSwordAddBuffRate)
            {
                int buffid = PlayerInfo.instance.GetWeaponBuffParam(weaponType);
                if (buffid != 0)
                {
                    AddBuffNode node = NodePool.GetNode<AddBuffNode>();
                    node.SetBuffInfo(this, this, buffid, 1);
                    int count = GetBuffOverlay(buffid);
                    BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(buffid);
                    if (buffData != null && count < buffData.protectMaxOverlay)
                    {
                        tallyBook.AddBuffProperty(buffData.id);
                    }
                    result.AddNode(node);
                }
            }
        }
        #endregion

        // Buff end-of-hit hooks run after the weapon procs. Buffs marked to clear on a hit are
        // then removed, scanning backwards.
        for (int i = 0; i < buffImpact.Count; ++i)
        {
            PerformNode subNode = null;
            buffImpact[i].OnEndHitTarget(_hurter, damageValue, out subNode);
            if (subNode != null)
            {
                result.AddNode(subNode);
            }
        }
        for (int i = buffImpact.Count - 1; i >= 0; --i)
        {
            if (buffImpact[i].buffInfo.clearType == BuffClearType.hit)
            {
                RemoveBuff(buffImpact[i]);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns null when no ability produced a node. The ParallelNode is only taken from the pool
    /// once it is needed, so callers must handle null.
    /// </summary>
    public ParallelNode PerformMpChangeNode(int _mpValue)
    {
        ParallelNode result = null;
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            PerformNode node = null;
            abilityImpacts[i].OnMpChange(_mpValue, out node);
            if (node != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(node);
            }
        }
        return result;
    }
    /// <summary>
    /// 加载飘字逻辑
    /// </summary>
    /// <param name="_parallelNode">集合节点</param>
    /// <param name="_hurter">被击者</param>
    /// <param name="_damageValue">伤害结构体</param>
    public void PerformHeadTextNode(ParallelNode _parallelNode, Actor _hurter, DamageValue _damageValue)
    {
        HurtText.MoveType moveType = Utils.GetHeadDir(this, _hurter);
        HeadTextNode headTextNode = NodePool.GetNode<HeadTextNode>();
        headTextNode.SetHurtValue(_hurter, -_damageValue.GetNormalDamage(), _damageValue.critical ? GameUtils.baojiColor : Color.white, moveType, _damageValue.critical ? 50 : 30);
        _parallelNode.AddNode(headTextNode);
        // A negative hurtValue means real damage was shown. Only mobs get the extra hurt effect
        // node for it.
        if (_hurter.sceneObjType == SceneObjType.Mob && headTextNode.hurtValue < 0)
        {
            HurtEffectNode hurtEffectNode = NodePool.GetNode<HurtEffectNode>();
            hurtEffectNode.SetHurtEffect(_hurter, moveType);
            _parallelNode.AddNode(hurtEffectNode);
        }
        if(_damageValue.fireDamage > 0)
        {
            HeadTextNode fireNode = NodePool.GetNode<HeadTextNode>();
            fireNode.SetHurtValue(_hurter, -_damageValue.fireDamage, GameUtils.fireDamageColor, moveType, 28);
            _parallelNode.AddNode(fireNode);
        }
        if(_damageValue.thunderDamage > 0)
        {
            HeadTextNode thunderNode = NodePool.GetNode<HeadTextNode>();
            thunderNode.SetHurtValue(_hurter, -_damageValue.thunderDamage, GameUtils.thunderDamageColor, moveType, 28);
            _parallelNode.AddNode(thunderNode);
        }
        if (_damageValue.poisonDamage > 0)
        {
            HeadTextNode poisonNode = NodePool.GetNode<HeadTextNode>();
            poisonNode.SetHurtValue(_hurter, -_damageValue.poisonDamage, GameUtils.poisonDamageColor, moveType, 28);
            _parallelNode.AddNode(poisonNode);
        }
        if (_damageValue.iceDamage > 0)
        {
            HeadTextNode iceNode = NodePool.GetNode<HeadTextNode>();
            iceNode.SetHurtValue(_hurter, -_damageValue.iceDamage, GameUtils.iceDamageColor, moveType, 28);
            _parallelNode.AddNode(iceNode);
        }
        if (_damageValue.fixedDamage > 0)
        {
            HeadTextNode shalouNode = NodePool.GetNode<HeadTextNode>();
            shalouNode.SetHurtValue(_hurter, -_damageValue.fixedDamage, GameUtils.fixDamageColor, moveType, 36);
            _parallelNode.AddNode(shalouNode);
        }
        // The only place in the attack path that takes the damage from tally hp. Each call
        // subtracts, so every damage instance must pass through here exactly once.
        _hurter.tallyBook.curHp -= _damageValue.GetDamage();
        if (_hurter.tallyBook.isDeath)
        {
            // Death is checked right after the subtraction, with this actor as attacker, so kill
            // hooks and kill-cleared buffs on this actor run too.
            PerformNode node = _hurter.PerformDeath(this);
            if (node != null)
            {
                _parallelNode.AddNode(node);
            }
        }

    }
    /// <summary>
    /// 角色击杀
    /// </summary>
    public virtual PerformNode PerformKillImpact(Actor _hurter)
    {
        // Always returns a ParallelNode, possibly empty. After the abilities' OnKill hooks, buffs
        // marked to clear on a kill are removed, scanning backwards.
        ParallelNode result = NodePool.GetNode<ParallelNode>();
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            PerformNode killNode = null;
            abilityImpacts[i].OnKill(_hurter, out killNode);
            if (killNode != null)
            {
                result.AddNode(killNode);
            }
        }
        //检测 击杀后清除buff 功能//
        for (int i = buffImpact.Count - 1; i >= 0; --i)
        {
            if (buffImpact[i].buffInfo.clearType == BuffClearType.kill)
            {
                RemoveBuff(buffImpact[i]);
            }
        }
        return result;
    }
    public PerformNode PerformMoveTo(int _x, int _y)
    {
        MoveNode node = NodePool.GetNode<MoveNode>();
        node.MovePos(this, _x, _y);
        // The tally position changes now, while the MoveNode only plays later. Anything built
        // after this call already sees the actor on the new tile.
        tallyBook.curXpos = _x;
        tallyBook.curYpos = _y;

        tallyBook.UpdataWalkable();
        // Move hooks play after the move inside a SequenceNode. With no hooks, the bare MoveNode
        // is returned.
        PerformNode node2 = PerformMoveAddNode();
        if (node2 != null)
        {
            SequenceNode sequenceNode = NodePool.GetNode<SequenceNode>();
            sequenceNode.AddNode(node);
            sequenceNode.AddNode(node2);
            return sequenceNode;
        }
        return node;
    }

    public PerformNode PerformMoveTo(List<XyNode> pathNode)
    {
        SequenceNode sequenceNode = NodePool.GetNode<SequenceNode>();
        MoveNode node = NodePool.GetNode<MoveNode>();
        node.SetPath(this, pathNode);
        // The tally jumps to the last path node. An empty pathNode makes the index -1, and List
        // indexing throws.
        tallyBook.curXpos = pathNode[pathNode.Count - 1].x;
        tallyBook.curYpos = pathNode[pathNode.Count - 1].y;
        tallyBook.UpdataWalkable();
        sequenceNode.AddNode(node);
        PerformNode node2 = PerformMoveAddNode();
        if (node2 != null)
        {
            sequenceNode.AddNode(node2);
        }
        return sequenceNode;
    }
    //加载移动的附加节点
    private PerformNode PerformMoveAddNode()
    {
        ParallelNode result = null;
        // Abilities' OnMove run first, then buffs' OnMove. Both loops stop as soon as the tally
        // reports death, so hooks after a lethal one are not called. Returns null if nothing was
        // produced.
        for (int i = 0; i < abilityImpacts.Count && !tallyBook.isDeath; ++i)
        {
            PerformNode node2 = null;
            abilityImpacts[i].OnMove(this, out node2);

            if (node2 != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(node2);
            }
        }
        for (int i = 0; i < buffImpact.Count && !tallyBook.isDeath; ++i)
        {
            PerformNode node = null;
            buffImpact[i].OnMove(out node);
            if (node != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(node);
            }
        }
        return result;
    }
    /// <summary>
    /// 剧情逻辑的死亡表现
    /// </summary>
    /// <param name="_attacker"></param>
    /// <returns></returns>
    public PerformNode PerformDeath(Actor _attacker = null)
    {
        PerformNode result = null;
        ParallelNode parallelNode = NodePool.GetNode<ParallelNode>();
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            PerformNode node = null;
            abilityImpacts[i].OnDeath(_attacker, out node);
            if (node != null)
            {
                //添加一层假死效果，同一个角色不会连续触发两次
                switch (node.nodeName)
                {
                    case "SpuriousDeathNode":
                        // Inside a switch, continue jumps to the next ability, so a second
                        // preventing node is dropped instead of added.
                        if (result != null)
                        {
                            continue;
                        }
                        // 已经假死 并且是假死特效 不触发//
                        if (tallyBook.isSpuriousDeath)
                        {
                            NodePool.ReplacePool(node);
                            continue;
                        }
                        result = node;
                        // Setting the tally flag here makes the next PerformDeath reject a further
                        // SpuriousDeathNode.
                        tallyBook.isSpuriousDeath = true;
                        parallelNode.AddNode(node);
                        break;
                    //发生了不灭逻辑
                    case "BuMieDeathNode":
                        if (result != null)
                        {
                            continue;
                        }
                        result = node;
                        parallelNode.AddNode(node);
                        break;
                    //复生逻辑不可跳过
                    case "ResurgenceNode":
                        if (result != null)
                        {
                            continue;
                        }
                        result = node;
                        parallelNode.AddNode(node);
                        break;
                    default:
                        parallelNode.AddNode(node);
                        break;
                }
            }
        }
        // 发生了真实死亡
        if (result == null)
        {
            //检查哪些表现需要播放
            if (tallyBook.isDeath)
            {
                for (int i = 0; i < buffImpact.Count; ++i)
                {
                    PerformNode node = null;
                    buffImpact[i].OnDeath(_attacker, out node);
                    if (node != null)
                    {
                        parallelNode.AddNode(node);
                    }
                }
                //播放死亡
                DeathNode deathNode = NodePool.GetNode<DeathNode>();
                deathNode.SetActor(this);
                parallelNode.AddNode(deathNode);

                //在总节点中加入击杀方技能逻辑
                if (_attacker != null)
                {
                    PerformNode killNode = _attacker.PerformKillImpact(this);
                    parallelNode.AddNode(killNode);
                }
            }
        }
        return parallelNode;
    }
    /// <summary>
    /// 剧情添加生命值
    /// </summary>
    /// <param name="_hp"></param>
    /// <param name="_color"></param>
    /// <param name="_movetype"></param>
    /// <param name="_size"></param>
    /// <returns></returns>
    public PerformNode PerformHp(int _hp, Color _color, HurtText.MoveType _movetype = HurtText.MoveType.Middle, int _size = 30)
    {
        // Positive _hp heals and negative _hp damages. Returns null when the tally is already
        // dead, so a dead actor cannot be healed this way.
        if (tallyBook.isDeath)
        {
            return null;
        }
        ParallelNode paralleNode = NodePool.GetNode<ParallelNode>();
        HeadTextNode headTextNode = NodePool.GetNode<HeadTextNode>();
        headTextNode.SetHurtValue(this, _hp, _color, _movetype, _size);
        paralleNode.AddNode(headTextNode);
        // Changes tally hp only. Live hp in actorInfo is left as it is.
        tallyBook.curHp += _hp;

        // Damage dealt to a mob this way wakes sleeping mobs nearby, just as PerformAttackImpact
        // does.
        if (_hp < 0 && sceneObjType == SceneObjType.Mob)
        {
            PlayerStage.Instance.GetSceneObjByRange(tallyBook.curXpos, tallyBook.curYpos, 3, 1, SceneObjType.Mob, (obj) =>
            {
                Mob a = obj as Mob;
                if (a != null)
                {
                    if (a.tallyBook.sleep)
                    {
                        a.tallyBook.sleep = false;
                        ActorSleepNode node = NodePool.GetNode<ActorSleepNode>();
                        node.SetSleep(a, true);
                        paralleNode.AddNode(node);
                    }
                }
            });
        }

        if (tallyBook.isDeath)
        {
            // Called without an attacker, so no kill hooks run for a death caused by this method.
            PerformNode node = PerformDeath();
            if (node != null)
            {
                paralleNode.AddNode(node);
            }
        }
        return paralleNode;
    }

    /// <summary>
    /// 进入战斗回合
    /// </summary>
    /// <returns></returns>
    public PerformNode PerformEnterRound()
    {
        // Buffs go first, then abilities. Returns null when neither produced a node.
        ParallelNode result = null;
        for (int i = 0; i < buffImpact.Count; i++)
        {
            PerformNode node = null;
            buffImpact[i].OnEnterRound(out node);
            if (node != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(node);
            }
        }

        for (int i = 0; i < abilityImpacts.Count; i++)
        {
            PerformNode node = null;
            abilityImpacts[i].OnEnterRound(out node);
            if (node != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(node);
            }
        }
        return result;
    }

    public PerformNode PerformChaoFengNode()
    {
        // Both actors get the "chaofeng" effect at head height as soon as this is built, not when
        // the sequence plays. In the sequence, the attack on puppeter.actor comes first and
        // DisappearEffect second. Clearing puppeter makes this happen only once.
        if (puppeter != null)
        {
            SequenceNode node = NodePool.GetNode<SequenceNode>();
            ParticleCtrl myEffect = ShowEffect(headPoint.y, "chaofeng");
            ParticleCtrl ohterEffect = puppeter.actor.ShowEffect(puppeter.actor.headPoint.y, "chaofeng");
            PerformNode attack = PerformAttackNode(puppeter.actor);
            node.AddNode(attack);
            DisappearEffect effect = NodePool.GetNode<DisappearEffect>();
            effect.SetData(this, myEffect, puppeter.actor, ohterEffect);
            node.AddNode(effect);
            puppeter = null;
            return node;
        }
        return null;
    }

    /// <summary>
    /// 退出战斗回合
    /// </summary>
    /// <returns></returns>
    public PerformNode PerformExitRound()
    {
        // Same order as entering a round: buffs first, then abilities; null when empty.
        ParallelNode result = null;
        for (int i = 0; i < buffImpact.Count; i++)
        {
            PerformNode node = null;
            buffImpact[i].OnExitRound(out node);
            if (node != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(node);
            }
        }

        for (int i = 0; i < abilityImpacts.Count; i++)
        {
            PerformNode node = null;
            abilityImpacts[i].OnExitRound(out node);
            if (node != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(node);
            }
        }
        return result;
    }
    /// <summary>
    /// 结算回合
    /// </summary>
    /// <returns></returns>
    public PerformNode PerformSettlementRound()
    {
        // Only abilities take part in settlement; buffs are not asked.
        ParallelNode result = null;
        for (int i = 0; i < abilityImpacts.Count; i++)
        {
            PerformNode node = null;
            abilityImpacts[i].OnSettlementRound(out node);

            if (node != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(node);
            }
        }
        return result;
    }
    /// <summary>
    /// 战斗怪物AI
    /// </summary>
    public PerformNode PerformMobAI(out bool behaviorAI)
    {
        ParallelNode result = null;
        behaviorAI = false;
        // Every ability is called; behaviorAI ends up true if any of them set it. Returns null
        // when no ability produced a node.
        for (int i = 0; i < abilityImpacts.Count; i++)
        {
            PerformNode node = null;
            bool _behaviorAI = false; ;
            abilityImpacts[i].OnBehaviorAI(out node, out _behaviorAI);
            if (_behaviorAI)
            {
                behaviorAI = true;
            }

            if (node != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(node);
            }
        }

        return result;
    }
    /// <summary>
    /// 播放眩晕
    /// </summary>
    public void PerformStunning()
    {
        // Forwards to each ability. The per-buff stun hooks are OnStunning and OnEndStunning,
        // which AddBuff and RemoveBuff call.
        for (int i = 0; i < abilityImpacts.Count; i++)
        {
            abilityImpacts[i].PerformStunning();
        }
    }

    /// <summary>
    /// 开始眩晕
    /// </summary>
    public void Stunning()
    {

    }
    /// <summary>
    /// 结束眩晕
    /// </summary>
    public void EndStunning()
    {

    }

    /// <summary>
    /// Called on the target when PerformAttackImpact rolls a miss. The out node is null when no
    /// ability reacted.
    /// </summary>
    public void PerformDodge(Actor _attack, out PerformNode node)
    {
        ParallelNode result = null;
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            PerformNode subNode = null;
            abilityImpacts[i].OnDodge(_attack, out subNode);
            if (subNode != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(subNode);
            }
        }
        node = result;
    }
    /// <summary>
    /// 执行伤害结算
    /// </summary>
    /// <param name="_attack"></param>
    /// <param name="node"></param>
    public void PerformHurt(Actor _attack, ref DamageValue _damagValue, out PerformNode node)
    {
        ParallelNode result = null;
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            PerformNode subNode = null;
            abilityImpacts[i].OnHurt(_attack, ref _damagValue, out subNode);
            if (subNode != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(subNode);
            }
        }

        for (int i = 0; i < buffImpact.Count; ++i)
        {
            PerformNode subNode = null;
            buffImpact[i].OnHurt(_attack, ref _damagValue, out subNode);
            if (subNode != null)
            {
                if (result == null)
                {
                    result = NodePool.GetNode<ParallelNode>();
                }
                result.AddNode(subNode);
            }
        }

        node = result;
    }

    /// <summary>
    /// 吸血，治疗类技能 逻辑
    /// </summary>
    /// <param name="_addhp"></param>
    public void UseBlood(int _addhp)
    {
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            abilityImpacts[i].UseBlood(_addhp);
        }
    }




    #region buff
    /// <summary>
    /// 当BUFF增加时
    /// </summary>
    /// <param name="_impact"></param>
    protected virtual void OnAddBuff(BuffImpact _impact)
    {
    }
    /// <summary>
    /// 当BUFF被移除时
    /// </summary>
    /// <param name="_impact"></param>
    protected virtual void OnRemoveBuff(BuffImpact _impact)
    {
    }
    /// <summary>
    /// 添加增益BUFF
    /// </summary>
    /// <param name="_buffId"></param>
    /// <returns></returns>
    public BuffImpact AddBuff(SceneObj _releaseActor, int _buffId, AttributeProtectSet _exSet = null, int _addOverlayCount = 1)
    {
        // Returns null when there is no actorInfo, the id is unknown, a Bing/Huo cancel removes
        // the opposite buff, ZhongDu is ignored, or actorInfo rejects the buff.
        if (actorInfo == null)
        {
            return null;
        }
        BuffInfo buffInfo = BuffInfo.NewBuffInfo(_buffId, _exSet);
        if (buffInfo == null)
        {
            return null;
        }
        if (buffInfo.buffType > 0)
        {
            // A positive buffType makes the buff replace others of its type. Buffs with the same
            // config id are kept, so adding the same buff again refreshes it instead.
            RemoveBuffByType(buffInfo.buffType, _buffId);
        }
        // Bing and Huo cancel each other. Adding one while the other is active takes one layer off
        // the other and adds nothing. Example: Huo at 2 layers plus a Bing gives Huo at 1, which
        // is returned; Huo at 1 is removed and null returned. _addOverlayCount does not affect
        // this path.
        if (buffInfo.buffStatus == BuffStatus.Bing)
        {
            BuffImpact buff = FindBuffImpact(BuffStatus.Huo);
            if (buff != null)
            {
                buff.buffInfo.overlayCount--;
                buff.overlayCount = buff.buffInfo.overlayCount;
                if (buff.overlayCount == 0)
                {
                    RemoveBuff(buff);
                    return null;
                }
                return buff;
            }
        }
        else if (buffInfo.buffStatus == BuffStatus.Huo)
        {
            BuffImpact buff = FindBuffImpact(BuffStatus.Bing);
            if (buff != null)
            {
                buff.buffInfo.overlayCount--;
                buff.overlayCount = buff.buffInfo.overlayCount;
                if (buff.overlayCount == 0)
                {
                    RemoveBuff(buff);
                    return null;
                }
                return buff;
            }
        }
        else if (buffInfo.buffStatus == BuffStatus.ZhongDu && ignoreZhongDu)
        {
            return null;
        }
        // actorInfo merges the new info with any stored one and may reject it. What it returns is
        // what the impact search below uses.
        buffInfo = actorInfo.AddBuff(buffInfo, _addOverlayCount);
        if (buffInfo == null)
        {
            return null;
        }
        // Matches by reference. An existing impact is found only when actorInfo.AddBuff returns
        // the very BuffInfo object that impact already holds; in that case the impact is reset and
        // restarted with the new layer count.
        BuffImpact impact = FindBuffImpact(buffInfo);
        if (impact == null)
        {
            impact = buffInfo.GetBuffImpact();
            // RemoveBuff is passed in as the callback, so the impact can take itself off this
            // actor when it ends.
            impact.SetData(buffInfo, this, RemoveBuff);
            impact.overlayCount = buffInfo.overlayCount;
            impact.StartBuff();
            buffImpact.Add(impact);

            // A new JiYun buff tells every ability that stunning started. RemoveBuff sends the
            // matching end call.
            if (impact.buffInfo.buffStatus == BuffStatus.JiYun)
            {
                for (int i = 0; i < abilityImpacts.Count; i++)
                {
                    abilityImpacts[i].OnStunning();
                }
            }

            OnAddBuff(impact);
        }
        else
        {
            impact.ResetData();
            impact.overlayCount = buffInfo.overlayCount;
            impact.RestartBuff();
        }
        return impact;
    }

    /// <summary>
    /// 移除BUFF
    /// </summary>
    /// <param name="_buffImpact"></param>
    public void RemoveBuff(BuffImpact _buffImpact)
    {
        // Null is ignored. Otherwise the buff is ended, dropped from both the list and actorInfo,
        // sends the JiYun end hook if needed, and then OnRemoveBuff runs. actorInfo must be
        // non-null here.
        if (_buffImpact == null)
        {
            return;
        }
        _buffImpact.EndBuff();
        buffImpact.Remove(_buffImpact);
        actorInfo.RemoveBuff(_buffImpact.buffInfo);

        if (_buffImpact.buffInfo.buffStatus == BuffStatus.JiYun)
        {
            for (int i = 0; i < abilityImpacts.Count; i++)
            {
                abilityImpacts[i].OnEndStunning();
            }
        }
        OnRemoveBuff(_buffImpact);
    }

    public void RemoveDebuff()
    {
        // Scans backwards because RemoveBuff shortens buffImpact while the loop runs.
        for (int i = buffImpact.Count - 1; i >= 0; --i)
        {
            if (buffImpact[i].buffInfo.isDebuff)
            {
                RemoveBuff(buffImpact[i]);
            }
        }
    }

    public void RemoveBuffByTag(int _tag)
    {
        for (int i = buffImpact.Count - 1; i >= 0; --i)
        {
            // Matches on the buff data's clearTag, so one call can remove several different buffs
            // that share a tag.
            if (buffImpact[i].buffInfo.buffData.clearTag == _tag)
            {
                RemoveBuff(buffImpact[i]);
            }
        }
    }
    /// <summary>
    /// 当buff被替换的时候移除其他同类型的buff
    /// </summary>
    /// <param name="_type"></param>
    public void RemoveBuffByType(int _type, int _exID)
    {
        for (int i = buffImpact.Count - 1; i >= 0; --i)
        {
            // _exID protects the buff being added from being removed by its own type.
            if (buffImpact[i].buffInfo.buffType == _type && buffImpact[i].buffInfo.configId != _exID)
            {
                RemoveBuff(buffImpact[i]);
            }
        }
    }

    protected override void OnPositionChange()
    {
        // Runs when the base class reports a position change; buffs marked to clear on movement
        // are removed.
        for (int i = buffImpact.Count - 1; i >= 0; --i)
        {
            if (buffImpact[i].buffInfo.clearType == BuffClearType.move)
            {
                RemoveBuff(buffImpact[i]);
            }
        }
    }

    public void RemoveBuff(int _id)
    {
        // Removes only the first buff with this config id. When none matches, Find gives null and
        // RemoveBuff ignores it.
        BuffImpact impact = buffImpact.Find(a =>
        {
            return a.buffInfo.configId == _id;
        });
        RemoveBuff(impact);
    }

    public bool HasBuff(int _id)
    {
        var impact = buffImpact.Find(a =>
        {
            return a.buffInfo.configId == _id;
        });
        return impact != null;
    }
    public bool HasBuff(BuffStatus _buffstate)
    {
        var impact = buffImpact.Find(a =>
        {
            return a.buffInfo.buffStatus == _buffstate;
        });
        return impact != null;
    }

    /// <summary>
    /// 减少buff层数
    /// </summary>
    /// <param name="_buffImpact">类型</param>
    /// <param name="_count">数量</param>
    public void RemoveBuffCount(BuffImpact _buffImpact, int _count)
    {
        if (_buffImpact == null)
        {
            return;
        }
        // Lowers the layer count on both the info and the impact. At zero or below the buff is
        // removed: 3 layers minus 5 gives -2, and the buff is removed.
        _buffImpact.buffInfo.overlayCount -= _count;
        _buffImpact.overlayCount -= _count;
        if (_buffImpact.overlayCount <= 0)
        {
            RemoveBuff(_buffImpact);
        }
    }

    /// <summary>
    /// 根据BUFFINFO查找已添加的BUFF
    /// </summary>
    /// <param name="_buffInfo"></param>
    /// <returns></returns>
    public BuffImpact FindBuffImpact(BuffInfo _buffInfo)
    {
        // Reference equality, not config id; used by AddBuff to find the impact that owns a stored
        // BuffInfo.
        return buffImpact.Find(a =>
        {
            return a.buffInfo == _buffInfo;
        });
    }

    /// <summary>
    /// 根据BUFF的ID查找某个BUFF
    /// </summary>
    /// <param name="_buffId"></param>
    /// <returns></returns>
    public BuffImpact FindBuffImpact(int _buffId)
    {
        return buffImpact.Find(a =>
        {
            return a.buffInfo.configId == _buffId;
        });
    }
    /// <summary>
    /// 根据buff状态查找buff
    /// </summary>
    /// <param name="_buffStatus"></param>
    /// <returns></returns>
    public BuffImpact FindBuffImpact(BuffStatus _buffStatus)
    {
        // Returns the first match in list order, which is the order buffs were added in.
        for (int i = 0; i < buffImpact.Count; i++)
        {
            if (buffImpact[i].buffInfo.buffStatus == _buffStatus)
            {
                return buffImpact[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Impact获得BUFF
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetBuffImpact<T>() where T : BuffImpact
    {
        return buffImpact.Find(a =>
        {
            // Returns the first buff impact of type T, or null.
            return a as T != null;
        }) as T;
    }
    #endregion

    #region Particle 相关
    public ParticleCtrl ShowEffect(float _heith, string _name, AttachPlace _attach = AttachPlace.fbxRoot)
    {
        // Short form of ShowEffectByPath for prefabs under "Prefabs/Effect/".
        string path = "Prefabs/Effect/" + _name;
        return ShowEffectByPath(_heith, path, _attach);
    }

    public void ShowHurtEffect(HurtText.MoveType _movetype)
    {
        // A one-off pooled effect placed 1 unit above the feet. It faces 0 degrees for Left and
        // 180 degrees otherwise, and is not tracked in effectShowList.
        ParticleCtrl particle = ParticlePool.Instance.GetObject("Prefabs/Effect/HurtEffect1");
        particle.TurnOn = true;
        particle.transform.position = position + new Vector3(0, 1f, 0);
        particle.transform.rotation = Quaternion.Euler(0, _movetype == HurtText.MoveType.Left ? 0 : 180, 0);
        particle.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight3);
    }

    /// <summary>
    /// 显示特效
    /// </summary>
    /// <param name="_pace"></param>
    /// <param name="_name"></param>
    /// <param name="_attach"></param>
    /// <returns></returns>
    public ParticleCtrl ShowEffect(ActorPlace _pace, string _name, AttachPlace _attach = AttachPlace.fbxRoot)
    {
        // top uses the full actor height and center uses half. Any other place, such as bottom,
        // stays at 0.
        float height = 0;
        switch (_pace)
        {
            case ActorPlace.top:
                height = actorHight;
                break;
            case ActorPlace.center:
                height = actorHight / 2;
                break;
        }
        return ShowEffect(height, _name, _attach);
    }
    /// <summary>
    /// 显示一个特效
    /// </summary>
    /// <param name="_path">特效路径</param>
    /// <param name="_heith">特效高度</param>
    /// <returns>返回这个特效的实例</returns>
    public ParticleCtrl ShowEffectByPath(float _heith, string _path, AttachPlace _attach = AttachPlace.fbxRoot)
    {
        // Returns null when the actor has no canvas or the pool has no particle for the path.
        if (actorCanvas != null)
        {
            ParticleCtrl particle = ParticlePool.Instance.GetObject(_path);
            if (particle != null)
            {
                // fbxRoot parents the effect under trans at a local height. Any other attach place
                // parents it to the tile map at a world position, so it stays where it was shown.
                if (_attach == AttachPlace.fbxRoot)// 绑定在trans脚下。 特效会跟着角色走
                {
                    Utils.SetTransParent(particle.gameObject, trans);
                    particle.transform.localPosition = new Vector3(0, _heith, 0);
                }
                else// 绑定在ground上。 特效不会跟着角色走
                {
                    Utils.SetTransParent(particle.gameObject, PlayerStage.tileMapMng.tileMap.transform);
                    particle.transform.position = position + new Vector3(0, _heith, 0);
                }
                particle.SetObstacleLayer(this, CanvasWeight.Weight2);
                particle.TurnOn = true;
                // Effects with duration 0 are kept in effectShowList so that Destroy, ChangeScene
                // or HideEffect can release them later.
                if (particle.duration == 0)
                {
                    effectShowList.Add(particle);
                }
                return particle;
            }
        }
        return null;
    }

    public void HideEffect(ParticleCtrl _particleCtrl)
    {
        if (_particleCtrl != null)
        {
            // Removes the effect from the tracked list before pooling it, so a later Destroy does
            // not pool it a second time.
            effectShowList.Remove(_particleCtrl);
            PoolCtrl.Revert(_particleCtrl);
        }
    }
    #endregion

    #region 技能影响相关
    /// <summary>
    /// Impact获得技能影响
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetImpact<T>() where T : AbilityImpact
    {
        // Returns the first ability impact of type T in config id order, or null.
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            if (abilityImpacts[i] is T)
            {
                return abilityImpacts[i] as T;
            }
        }
        return null;
    }
    protected virtual void OnAddImpact(AbilityImpact _impact)
    {
    }

    protected virtual void OnRemoveImpact(AbilityImpact _impact)
    {
    }
    /// <summary>
    /// 添加技能影响
    /// </summary>
    /// <param name="_impact"></param>
    protected void AddImpact(AbilityImpact _impact)
    {
        // Activates the impact before adding it. The list is re-sorted by config id after every
        // add; List.Sort is not stable, so impacts with equal ids may change order. Null is
        // ignored.
        if (_impact != null)
        {
            _impact.AbilityActive();
            abilityImpacts.Add(_impact);
            abilityImpacts.Sort((a, b) =>
            {
                return a.abilityInfo.configId.CompareTo(b.abilityInfo.configId);
            });
            OnAddImpact(_impact);
        }
    }
    /// <summary>
    /// 移除技能影响
    /// </summary>
    /// <param name="_impact"></param>
    protected void RemoveImpact(AbilityImpact _impact)
    {
        // Disables, removes and reports the impact; null is ignored.
        if (_impact != null)
        {
            _impact.AbilityDisable();
            abilityImpacts.Remove(_impact);
            OnRemoveImpact(_impact);
        }
    }
    /// <summary>
    /// 获得对应的Ability
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetAbilityImpact<T>() where T : AbilityImpact
    {
        // Same lookup as GetImpact, written with List.Find.
        return abilityImpacts.Find(a => { return a as T != null; }) as T;
    }
    protected AbilityImpact FindAbilityImpact(AbilityInfo _info)
    {
        // Matches the AbilityInfo by reference; returns null when this actor has no impact for it.
        for (int i = 0; i < abilityImpacts.Count; i++)
        {
            if (abilityImpacts[i].abilityInfo == _info)
            {
                return abilityImpacts[i];
            }
        }
        return null;
    }

    protected void OnAbilityInfoUpdate(AbilityInfo _info)
    {
        // A level of 0 or below removes the existing impact. A positive level adds one only if
        // none exists, so a level change on an existing ability does not rebuild its impact.
        AbilityImpact impact = FindAbilityImpact(_info);
        if (_info.sumLevel <= 0)
        {
            if (impact != null)
            {
                RemoveImpact(impact);
            }
        }
        else
        {
            if (impact == null)
            {
                AddImpact(AbilityImpactGet.GenerateAbilityImpact(_info, this));
            }
        }
    }

    #endregion
    /// <summary>
    /// 获得普通攻击动作名称
    /// </summary>
    /// <returns></returns>
    public virtual string GetAttackAni()
    {
        // Picks the basic attack clip from the weapon type. DoubleSword and None fall to the
        // default "attack01".
        switch (GetWeaponType())
        {
            case WeaponType.Axe:
                return "fattack01";
            case WeaponType.Spear:
                return "QAttack";
            case WeaponType.Hammer:
                return "ChuiAttack";
            case WeaponType.Bishou:
                return "BiAttack";
            default:
                return "attack01";
        }
    }
    /// <summary>
    /// 获得移动动作名称
    /// </summary>
    /// <returns></returns>
    public virtual string GetMoveClipName()
    {
        return "move";
    }
    /// <summary>
    /// 获得武器类型
    /// </summary>
    /// <returns></returns>
    public virtual WeaponType GetWeaponType()
    {
        return WeaponType.None;
    }
    /// <summary>
    /// 显示粒子特效
    /// </summary>
    /// <param name="_name"></param>
    public void ShowParticleEffect(string _name)
    {
        // Attaches a pooled effect to fbxRoot without tracking it. actorCanvas and the pooled
        // particle must both be non-null here.
        ParticleCtrl particle = ParticlePool.Instance.GetObject("Prefabs/Effect/" + _name);
        particle.TurnOn = true;
        Utils.SetTransParent(particle.gameObject, actorCanvas.fbxRoot.transform);
        particle.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight1);
    }
    protected void DeadEffect()
    {
        // Parented to the tile map at the actor's current position, so the effect stays there
        // after the actor is removed.
        ParticleCtrl particle = ParticlePool.Instance.GetObject("Prefabs/Effect/DeathEffect");
        tk2dTileMap mTilemap = PlayerStage.tileMapMng.tileMap;
        Utils.SetTransParent(particle.gameObject, mTilemap.transform);
        particle.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight3);
        particle.transform.position = position;
        particle.TurnOn = true;
    }

    public int GetBuffOverlay(int _buffID)
    {
        // Adds the live layer count and the layers still pending in tallyBook. Example: 2 live
        // plus 1 pending gives 3. The DoubleSword proc compares this total with protectMaxOverlay.
        int result = 0;
        BuffImpact _buffImpact = FindBuffImpact(_buffID);
        if (_buffImpact != null)
        {
            result += _buffImpact.overlayCount;
        }
        result += tallyBook.GetBuffOverlay(_buffID);
        return result;
    }

    public override void Explode(float delta, Action<SceneObj> _complete)
    {
        // Ignores delta and _complete and goes straight to OnDeath, which sets hp to 0 and fires
        // ActorDeath.
        OnDeath();
    }

    public virtual List<Actor> GetAttackTarget()
    {
        return null;
    }

    public bool isSleep
    {
        get
        {
            return mSleep;
        }
        set
        {
            // OnSleepChange runs only when the value actually changes.
            if (mSleep != value)
            {
                mSleep = value;
                OnSleepChange();
            }
        }
    }

    protected virtual void OnSleepChange()
    {

    }

    void OnActorDeath(EventArgs _e)
    {
        // Handles both ActorDeath and CatchMob. The argument is cast to EventArgs<Actor>, and this
        // actor's own death is ignored.
        EventArgs<Actor> e = _e as EventArgs<Actor>;
        if (e.param1 != this)
        {
            OnActorRemove(e.param1);
        }
    }

    protected virtual void OnActorRemove(Actor _actor)
    {

    }

    public void StartCombat()
    {
        OnStartCombat();
    }

    protected virtual void OnStartCombat()
    {

    }

    public void ChangeScene()
    {
        // Drops the walk, the puppeter, the buffs and tracked effects in the same way as Destroy,
        // and lets each ability react through ChangeScene. Event subscriptions and the shadow are
        // left in place.
        if (isMoving)
        {
            AudioSourceManager.Instance.Stop(AudioLayer.Sound, "move");
        }
        isMoving = false;
        mListPath = null;
        puppeter = null;
        ClearBuff();
        for (int i = 0; i < abilityImpacts.Count; i++)
        {
            abilityImpacts[i].ChangeScene();
        }
        for (int i = 0; i < effectShowList.Count; ++i)
        {
            if (effectShowList[i] != null)
            {
                if (effectShowList[i].duration > 0)
                {
                    effectShowList[i].transform.parent = null;
                }
                else
                {
                    PoolCtrl.Revert(effectShowList[i]);
                }
            }
        }
        effectShowList.Clear();
    }

    public PerformNode AttackOne(Actor _hurter, float _speed = 1.5f, float _hurtRatio = 1.0f)
    {
        // Copies live hp into the tally first, so this single swing starts from the real value.
        tallyBook.curHp = actorInfo.hp;

        AttackNode node = PerformStartAttack(_hurter, _speed);
        // The damage step is skipped when the start-of-attack buff hooks left the tally dead or
        // spuriously dead. OnEndAttack still runs for every ability, and the node is returned
        // either way.
        if (node != null && !tallyBook.isDeath && !tallyBook.isSpuriousDeath)
        {
            PerformAttack(node, _hurter, _hurtRatio);
        }
        for (int i = 0; i < abilityImpacts.Count; i++)
        {
            abilityImpacts[i].OnEndAttack();
        }
        return node;
    }
    /// <summary>
    /// 执行攻击逻辑
    /// </summary>
    /// <param name="_hurter"></param>
    public PerformNode PerformAttackNode(Actor _hurter)
    {
        // Returns null when there is no target or when this actor is ChenMo.
        if (_hurter == null)
        {
            return null;
        }
        if (isChenMo)
        {
            return null;
        }
        int count2 = 0;

        // Copies live hp into the tally before the swing loop, so each swing checks the current
        // state.
        tallyBook.curHp = actorInfo.hp;
        for (int i = 0; i < abilityImpacts.Count; i++)
        {
            count2 += abilityImpacts[i].StartAttackCount();
        }
        count2 += 1;
        SequenceNode sequence = NodePool.GetNode<SequenceNode>();

        for (int i = 0; i < count2; ++i)
        {
            // Each swing first checks the target's death and then this actor's immobility, death
            // and spurious death. Any of them ends the remaining swings.
            if (_hurter.tallyBook.isDeath)
            {
                break;
            }
            if (tallyBook.isImmobility)
            {
                break;
            }
            if (tallyBook.isDeath)
            {
                break;
            }
            if (tallyBook.isSpuriousDeath)
            {
                break;
            }
            float speed = 1.5f;
            switch (attackType)
            {
                case AttackType.Common:
                case AttackType.Range:
                    // Common and Range swings get faster as the loop goes on: speed is 1.5, 2.5,
                    // 3.5 for swings 0, 1 and 2. Every other attack type uses 2.5.
                    speed = 1.5f + i;
                    break;
                default:
                    speed = 2.5f;
                    break;
            }
            AttackNode attackNode = PerformStartAttack(_hurter, speed);
            if (attackNode != null)
            {
                if (!tallyBook.isDeath && !tallyBook.isSpuriousDeath)
                {
                    // If any ability can cast a skill on this target, every ability's OnSkill runs
                    // in place of the basic attack for this swing.
                    bool canSkill = false;
                    for (int j = 0; j < abilityImpacts.Count; j++)
                    {
                        if (abilityImpacts[j].CanSkil(_hurter))
                        {
                            canSkill = true;
                            break;
                        }
                    }
                    if (canSkill)
                    {
                        for (int j = 0; j < abilityImpacts.Count; j++)
                        {
                            PerformNode node = null;
                            abilityImpacts[j].OnSkill(_hurter, out node);
                            if (node != null)
                            {
                                attackNode.AddNode(node);
                            }
                        }
                    }
                    else
                    {
                        switch (attackType)
                        {
                            //普通攻击
                            case AttackType.Common:
                            case AttackType.Range:
                                PerformAttack(attackNode, _hurter);
                                break;
                            //子弹攻击
                            case AttackType.Bullet:
                                PerformBulletAttack(attackNode, _hurter);
                                break;
                            //闪电攻击
                            case AttackType.Thunderbolt:
                                PerformThunderAttack(attackNode, _hurter);
                                break;
                        }

                    }
                }
                // The attack node is added even when this actor died during the start hooks, so
                // the buff nodes already in it still play.
                sequence.AddNode(attackNode);
            }
            for (int j = 0; j < abilityImpacts.Count; j++)
            {
                abilityImpacts[j].OnEndAttack();
            }
        }
        return sequence;
    }
    /// <summary>
    /// 开始攻击
    /// </summary>
    /// <param name="_hurter"></param>
    /// <returns></returns>
    private AttackNode PerformStartAttack(Actor _hurter, float _speed = 1.5f)
    {
        // Buff OnAttack hooks run before the death check and can leave the tally dead or
        // spuriously dead. In that case the ability OnAttack hooks are skipped, and the partly
        // filled node is still returned.
        AttackNode result = NodePool.GetNode<AttackNode>();
        result.SetAttacker(this, _hurter, _speed);
        for (int i = 0; i < buffImpact.Count; ++i)
        {
            PerformNode node = null;
            buffImpact[i].OnAttack(out node);
            if (node != null)
            {
                result.AddNode(node);
            }
        }
        if (tallyBook.isDeath || tallyBook.isSpuriousDeath)
        {
            return result;
        }
        for (int i = 0; i < abilityImpacts.Count; ++i)
        {
            PerformNode node = null;
            abilityImpacts[i].OnAttack(_hurter, out node);
            if (node != null)
            {
                result.AddNode(node);
            }
        }


        return result;
    }
    /// <summary>
    /// 执行攻击
    /// </summary>
    /// <param name="_hurter"></param>
    /// <returns></returns>
    private void PerformAttack(AttackNode _attackNode, Actor _hurter, float _hurtRatio = 1.0f)
    {
        WeaponType type = GetWeaponType();
        //武器战技
        if (type == WeaponType.Axe)
        {
            ParallelNode tempNode = NodePool.GetNode<ParallelNode>();
            _attackNode.AddNode(tempNode);
            PerformNode damageNode2 = PerformAttackImpact(_hurter, _hurtRatio);
            tempNode.AddNode(damageNode2);
            Vector3 attackPos = position;
            MoveDirection moveDir = Utils.ToSpriteDirection(_hurter.position - attackPos);
            int[] ints = new int[] { ((int)moveDir + 1) % 4, ((int)moveDir + 3) % 4 };
            for (int i = 0; i < ints.Length; i++)
            {
                Vector2 v1 = Utils.dirPoint[ints[i]];
                List<SceneObj> sceneObjs = PlayerStage.Instance.GetSceneObjs(xPos + (int)v1.x, yPos + (int)v1.y, 3);
                if (sceneObjs != null)
                {
                    for (int j = 0; j < sceneObjs.Count; ++j)
                    {
                        SceneObjType type2 = sceneObjs[j].sceneObjType;
                        switch (type2)
                        {
                            //炮塔不允许环击
                            case SceneObjType.Turret:
                                break;
                            case SceneObjType.Mob:
                            case SceneObjType.Player:
                            case SceneObjType.Slave:
                                Actor hurter2 = sceneObjs[j] as Actor;
                                if (CombatUtils.IsEnemy(this, hurter2))
                                {
                                    // Splash ratio is _hurtRatio × the Axe weapon param / 100; for
                                    // example 1.0 × 60 / 100 = 0.6. Splash hits can still be
                                    // dodged.
                                    PerformNode damageNode3 = PerformAttackImpact(hurter2, _hurtRatio * PlayerInfo.instance.GetWeaponParam(WeaponType.Axe) / 100.0f);
                                    if (damageNode3 != null)
                                    {
                                        tempNode.AddNode(damageNode3);
                                    }
                                }
                                break;
                            //触发箱子
                            case SceneObjType.Breaker:
                                Breaker breaker = sceneObjs[j] as Breaker;
                                BreakerOpen open = NodePool.GetNode<BreakerOpen>();
                                open.SetOpen(breaker);
                                tempNode.AddNode(open);
                                break;
                            case SceneObjType.Treasure:
                                Treasure treasure = sceneObjs[j] as Treasure;
                                TreasureOpen openT = NodePool.GetNode<TreasureOpen>();
                                openT.SetOpen(treasure);
                                tempNode.AddNode(openT);
                                break;

                        }
                    }
                }
            }

        }
        else if (type == WeaponType.Spear)
        {
            // Spear thrust: full damage to the main target, plus the tile two steps ahead of the
            // attacker in its facing direction.
            ParallelNode tempNode = NodePool.GetNode<ParallelNode>();
            _attackNode.AddNode(tempNode);
            PerformNode damageNode2 = PerformAttackImpact(_hurter, _hurtRatio);
            tempNode.AddNode(damageNode2);
            Vector3 attackPos = position;
            MoveDirection dir = Utils.ToSpriteDirection(_hurter.position - attackPos);

            Vector2 v1 = Utils.dirPoint[(int)dir];
            List<SceneObj> sceneObjs = PlayerStage.Instance.GetSceneObjs(xPos + (int)v1.x * 2, yPos + (int)v1.y * 2, 3);
            if (sceneObjs != null)
            {
                for (int j = 0; j < sceneObjs.Count; ++j)
                {
                    SceneObjType type2 = sceneObjs[j].sceneObjType;
                    switch (type2)
                    {
                        //炮塔不允许环击
                        case SceneObjType.Turret:
                            break;
                        case SceneObjType.Mob:
                        case SceneObjType.Player:
                        case SceneObjType.Slave:
                            Actor hurter2 = sceneObjs[j] as Actor;
                            if (CombatUtils.IsEnemy(this, hurter2))
                            {
                                // Pierced targets pass _ignoreMiss as true, so they cannot dodge;
                                // damage is scaled by the Spear weapon param percent.
                                PerformNode damageNode3 = PerformAttackImpact(hurter2, _hurtRatio * PlayerInfo.instance.GetWeaponParam(WeaponType.Spear) / 100.0f, true);
                                if (damageNode3 != null)
                                {
                                    tempNode.AddNode(damageNode3);
                                }
                            }
                            break;
                        //触发箱子
                        case SceneObjType.Breaker:
                            Breaker breaker = sceneObjs[j] as Breaker;
                            BreakerOpen open = NodePool.GetNode<BreakerOpen>();
                            open.SetOpen(breaker);
                            tempNode.AddNode(open);
                            break;
                        case SceneObjType.Treasure:
                            Treasure treasure = sceneObjs[j] as Treasure;
                            TreasureOpen openT = NodePool.GetNode<TreasureOpen>();
                            openT.SetOpen(treasure);
                            tempNode.AddNode(openT);
                            break;

                    }
                }
            }
        }
        else if (type == WeaponType.Hammer)
        {
            // Hammer hits only the main target, with the ratio scaled by the Hammer weapon param
            // percent.
            PerformNode damageNode2 = PerformAttackImpact(_hurter, _hurtRatio * PlayerInfo.instance.GetWeaponParam(WeaponType.Hammer) / 100.0f);

            _attackNode.AddNode(damageNode2);
        }
        else if (type == WeaponType.Bishou)
        {
            // dirX/dirY is the attacker's offset from the target, and FindPath.dX/dY for the
            // target's moveDir is the step it faces. An offset opposite that step uses
            // GetWeaponOtherParam; any offset other than the facing step uses GetWeaponParam;
            // standing exactly in front leaves _hurtRatio unchanged.
            int dirX = xPos - _hurter.xPos;
            int dirY = yPos - _hurter.yPos;
            float weaponParam = _hurtRatio;
            // 背刺与侧击增伤
            if (dirX == -FindPath.dX[(int)_hurter.moveDir] && dirY == -FindPath.dY[(int)_hurter.moveDir])
            {
                weaponParam *= PlayerInfo.instance.GetWeaponOtherParam(WeaponType.Bishou) / 100.0f;
            }
            else if (dirX != FindPath.dX[(int)_hurter.moveDir] || dirY != FindPath.dY[(int)_hurter.moveDir])
            {
                weaponParam *= PlayerInfo.instance.GetWeaponParam(WeaponType.Bishou) / 100.0f;
            }
            PerformNode damageNode2 = PerformAttackImpact(_hurter, weaponParam);
            _attackNode.AddNode(damageNode2);
        }
        else
        {
            // All other weapons deal one plain hit at _hurtRatio.
            PerformNode damageNode2 = PerformAttackImpact(_hurter, _hurtRatio);
            _attackNode.AddNode(damageNode2);
        }
    }
    /// <summary>
    /// The bullet flies from the current position to the world point of the target's tally tile,
    /// which is where pending moves will leave it. The damage node is given to the bullet node
    /// together with the target.
    /// </summary>
    private void PerformBulletAttack(AttackNode _attackNode, Actor _hurter)
    {
        MobBulletNode subNode = NodePool.GetNode<MobBulletNode>();
        subNode.SetBullet(actorInfo.bullettPath, actorInfo.bulletExplosionPath);
        Vector3 targetPos = Utils.CoordinationToPoint(_hurter.tallyBook.curXpos, _hurter.tallyBook.curYpos);
        subNode.SetBulletPath(position, targetPos);
        PerformNode damageNode = PerformAttackImpact(_hurter);
        subNode.AddNode(_hurter, damageNode);
        _attackNode.AddNode(subNode);
    }
    /// <summary>
    /// The bolt node comes first in a SequenceNode, and the damage node follows it in that order.
    /// </summary>
    private void PerformThunderAttack(AttackNode _attackNode, Actor _hurter)
    {
        SequenceNode tempNode = NodePool.GetNode<SequenceNode>();
        ThunderBulletNode spearMan = NodePool.GetNode<ThunderBulletNode>();
        spearMan.SetBulletPath(_hurter, actorInfo.bullettPath);
        tempNode.AddNode(spearMan);
        PerformNode damageNode = PerformAttackImpact(_hurter);
        tempNode.AddNode(damageNode);
        _attackNode.AddNode(tempNode);
    }
}
