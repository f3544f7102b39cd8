/*
 * Drives a hostile map unit on a grid: it builds its state from the scene's saved record, decides
 * each turn whether to attack or move toward a target, and pays out rewards when it dies. OnInit
 * must run first, because it creates mobInfo (the config object that almost every other member
 * reads) and subscribes to the static coordinate event and the attribute events. Hp, area and
 * level are mirrored into sceneObjDynamic so the scene record can rebuild the unit later.
 * ExecuteBehavior uses CanAttak, GetDir and PerformMoveNode to build one SequenceNode per turn.
 * OnSpuriousDeath and OnRecoverSpuriousDeath swap the model for a skull sprite and back, and
 * Destroy returns every pooled visual and unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;
public class Mob : Actor
{
    /// <summary>
    /// Minimap icon, created in OnInit only when GameUtils.IsShowMinMap() is true; Update moves it
    /// to follow position and Destroy returns it to the pool.
    /// </summary>
    SpriteCanvas mMinIcon;
    /// <summary>
    /// Head label that shows name, level, buffs and the health bar; it is null while released, so
    /// every method that touches it checks for null or recreates it through GetMobName.
    /// </summary>
    protected MobName mobName;
    /// <summary>
    /// Skull sprite that replaces actorCanvas between OnSpuriousDeath and OnRecoverSpuriousDeath;
    /// it is null at all other times.
    /// </summary>
    SpriteCanvas spuriousCanvas;
    /// <summary>
    /// Latches to true the first time a target comes inside mobInfo.warningRange, and nothing here
    /// resets it, so afterwards ExecuteBehavior no longer checks the warning range.
    /// </summary>
    bool clutch;

    public bool isBoss
    {
        get
        {
            // Returns false instead of throwing when the config has not been loaded yet.
            return mobInfo != null && mobInfo.isBoss;
        }
    }

    public MobInfo mobInfo;

    /// <summary>
    /// Mob配置表ID
    /// </summary>
    public int configID
    {
        get
        {
            return mobInfo.configID;
        }
    }
    
    /// <summary>
    /// 攻击范围
    /// </summary>
    public override int attackRange
    {
        get
        {
            return mobInfo.attackRange;
        }
    }
    /// <summary>
    /// 血量
    /// </summary>
    public override int hp
    {
        get
        {
            return actorInfo.hp;
        }
        set
        {
            actorInfo.hp = value;
            if (spuriousDeath)
            {
                // While spuriousDeath is set, the saved record keeps maxHp rather than the value
                // passed in, so a rebuild from the record starts the unit at full health.
                // OnSpuriousDeath sets the flag before it assigns hp for this reason.
                sceneObjDynamic.intParam = (ProtectInt)actorInfo.maxHp;
            }
            else
            {
                sceneObjDynamic.intParam = (ProtectInt)value;
            }            
        }
    }

    public int areaId
    {
        get
        {
            if (sceneObjDynamic != null)
            {
                // intParam2 of the dynamic record holds the area id; when the record is missing,
                // the getter returns 0.
                return (int)sceneObjDynamic.intParam2;
            }
            return 0;
        }
        set
        {
            sceneObjDynamic.intParam2 = (ProtectInt)value;
        }
    }

    /// <summary>
    /// 等级
    /// </summary>
    public int level
    {
        get
        {
            if (sceneObjDynamic != null)
            {
                // intParam3 holds the level; OnInit passes the same field to MobInfo.NewMobInfo,
                // so the setter has to keep the record and mobInfo in step.
                return (int)sceneObjDynamic.intParam3;
            }
            return 0;
        }
        set
        {
            sceneObjDynamic.intParam3 = (ProtectInt)value;
            if (mobInfo != null)
            {
                mobInfo.level = value;
            }
        }
    }

    /// <summary>
    /// 种族
    /// </summary>
    public override int race
    {
        get
        {
            return mobInfo.race;
        }
    }

    /// <summary>
    /// 移动类型 【地面，空中，地下】
    /// </summary>
    public override MoveType moveType
    {
        get
        {
            return mobInfo.moveType;
        }
    }

    #region 生命周期
    /// <summary>
    /// 初始化
    /// </summary>
    protected override void OnInit()
    {        
        // The minimap icon is optional and is set up before anything else; it is placed at the
        // current grid cell and given the minimap layer.
        if (GameUtils.IsShowMinMap())
        {
            mMinIcon = SpriteCanvasPool.Instance.GetSpriteCanvas("newsence", "BossIcon");
            mMinIcon.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight1);
            mMinIcon.gameObject.layer = LayerManager.minLayer;
            mMinIcon.gameObject.SetActive(canvas.transform.parent);
            mMinIcon.transform.position = position;
            mMinIcon.name = "BossIcon";
            mMinIcon.SetLowLayer(CanvasWeight.Weight3);
        }
        
        
        // Builds the config from the scene data's relevance id and the saved level. A null result
        // is only logged, and the lines below still dereference mobInfo.
        mobInfo = MobInfo.NewMobInfo(sceneObjData.relevanceID, (int)sceneObjDynamic.intParam3);

        if (mobInfo == null)
        {
            Debug.LogError("Can not find mobId : " + sceneObjData.relevanceID);
        }

        // actorInfo and mobInfo refer to the same object, so the base-class hp and maxHp read the
        // config's values.
        actorInfo = mobInfo;
        
        // boolParam is written by OnSleepChange as "awake"; a unit that was woken once therefore
        // stays awake when it is rebuilt, even if its config says it sleeps.
        mSleep = mobInfo.sleep && !sceneObjDynamic.boolParam;
        
        // A stored hp of 0 or less is treated as "not saved", and the config's starting hp is
        // kept.
        if (sceneObjDynamic.intParam > 0)
        {
            hp = (int)sceneObjDynamic.intParam;
        }

        // Restores saved buffs together with their remaining rounds and stack counts. HasBuff
        // skips buff ids that are already present, so a duplicate entry in the list is applied
        // only once.
        if (sceneObjDynamic.objBuff != null && sceneObjDynamic.objBuff.Count > 0)
        {
            for (int i = 0; i < sceneObjDynamic.objBuff.Count; i++)
            {
                SceneObjBuff sceneObjBuff = sceneObjDynamic.objBuff[i];
                if (HasBuff(sceneObjBuff.buffId))
                {
                    continue;
                }
                BuffImpact impact = AddBuff(null, sceneObjBuff.buffId, null, 1);
                if (impact != null)
                {
                    impact.curRound = sceneObjBuff.buffRound;
                    impact.buffInfo.overlayCount = sceneObjBuff.overlayCount;
                    // Copies the stack count onto both the buff info and the impact so that the
                    // two agree.
                    impact.overlayCount = impact.buffInfo.overlayCount;
                }
            }
        }
        // In dungeon stages, every buff in the player's mobAddBuffList is also added to each unit,
        // again skipping buffs it already has.
        if (PlayerStage.Instance.stageType == StageType.DungeonStage && PlayerInfo.instance.mobAddBuffList.Count > 0)
        {
            for (int i = 0; i < PlayerInfo.instance.mobAddBuffList.Count; i++)
            {
                if (HasBuff(PlayerInfo.instance.mobAddBuffList[i]))
                {
                    continue;
                }
                AddBuff(null, PlayerInfo.instance.mobAddBuffList[i], null, 1);                
            }
        }

        // The base init runs after the buffs are applied and before anything that uses
        // actorCanvas, which the following lines assume exists.
        base.OnInit();

        if (mobInfo != null && !string.IsNullOrEmpty(mobInfo.equipName))
        {
            GameObject wpGo = GameObjectPool.Instance.GetObject("Weapon/" + mobInfo.equipName);
            actorCanvas.AddWeapon(wpGo, null);
        }

        // Scales the model root uniformly by the config scale; ResetHpValue uses the same factor
        // to place the health bar at head height.
        actorCanvas.fbxRoot.transform.localScale = Vector3.one * mobInfo.scale;
        // Static subscription; Destroy removes it, otherwise the static event would keep this unit
        // referenced and keep calling it.
        TileMapManager.sceneObjCoordinateChange += AdditionEnemyChange;

        // The order matters: the label must exist before ResetHpValue, which does nothing while
        // mobName is null.
        mobName = GetMobName();
        ResetHpValue();

        UpdateSleepEffect();

        InitAbilityImpact();

        tallyBook.ResetActorData();
        // Listens for changes to this unit's config and to the player's data so the label can be
        // refreshed; see OnMobAttrChange and OnPlayerAttrChange.
        RegisterEvent(GeneratorType.MobAttribute, OnMobAttrChange);
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }
    /// <summary>
    /// 获取怪物名字特效
    /// </summary>
    /// <returns></returns>
    MobName GetMobName()
    {
        // Creates the label lazily and attaches it to whatever canvas is current. Callers null
        // mobName first when they need a new label after a canvas swap.
        if (mobName == null)
        {
            mobName = UIHeadPool.Instance.GetUIHead<MobName>("Prefabs/UIHead/MobName");
            Utils.SetTransParent(mobName.gameObject, canvas.transform);
            mobName.SetObstacleLayer(this, CanvasWeight.Weight3);
            mobName.SetName(mobInfo.name, mobInfo.nameColor);
            mobName.UpdateLevel(mobInfo.level);
            mobName.UpdateBuff(buffImpact);
            return mobName;
        }
        return mobName;
    }
    /// <summary>
    /// 用八方陆地角追加敌人
    /// </summary>
    /// <param name="_actor"></param>
    /// <param name="_lastX"></param>
    /// <param name="_lastY"></param>
    void AdditionEnemyChange(SceneObj _actor, int _lastX, int _lastY)
    {
        // Reacts only when the player, the slave or this unit moved, and then recomputes the
        // enemies next to this unit for anyone subscribed to additionEnemyChange.
        if (_actor.sceneObjType == SceneObjType.Player || _actor.sceneObjType == SceneObjType.Slave || _actor == this)
        {
            if (additionEnemyChange != null)
            {
                var result = PlayerStage.tileMapMng.GetAdditionEnemyChange(this, 1, SceneObjType.Player, SceneObjType.Slave);
                additionEnemyChange(result);
            }
        }
    }
    /// <summary>
    /// 当Actor 销毁时
    /// </summary>
    /// <param name="_actor"></param>
    protected override void OnActorRemove(Actor _actor)
    {
        // A removed actor only matters if it was an enemy of this unit; the adjacent-enemy result
        // is then recomputed the same way as after a move.
        if (CombatUtils.IsEnemy(this, _actor))
        {
            if (additionEnemyChange != null)
            {
                var result = PlayerStage.tileMapMng.GetAdditionEnemyChange(this, 1, SceneObjType.Player, SceneObjType.Slave);
                additionEnemyChange(result);
            }
        }
    }
    /// <summary>
    /// 开始战斗
    /// </summary>
    protected override void OnStartCombat()
    {
        if (additionEnemyChange != null)
        {
            var result = PlayerStage.tileMapMng.GetAdditionEnemyChange(this, 1, SceneObjType.Player, SceneObjType.Slave);
            additionEnemyChange(result);
        }
    }

    /// <summary>
    /// 能否够着
    /// </summary>
    /// <param name="_xPos">x</param>
    /// <param name="_yPos">y</param>
    /// <param name="_enemy">可以触碰的敌人</param>
    /// <returns></returns>
    public bool CanAttak(int _xPos, int _yPos, Actor _enemy)
    {
        // Common: the target must share a row or a column, and the Manhattan distance must be
        // within attackRange. With range 2, from (3,3) a target at (5,3) gives 2+0=2 and is hit,
        // while (4,4) fails because it shares neither row nor column.
        if (attackType == AttackType.Common)
        {
            if (_enemy.tallyBook.curXpos == _xPos || _enemy.tallyBook.curYpos == _yPos)
            {
                int offsetX = Mathf.Abs(_enemy.tallyBook.curXpos - _xPos);//差
                int offsetY = Mathf.Abs(_enemy.tallyBook.curYpos - _yPos);
                if (offsetX + offsetY <= attackRange)
                {
                    return true;
                }
            }
        }
        else if (attackType == AttackType.Range)
        {
            // Range: a square area, both offsets at most attackRange, diagonals included. With
            // range 1, (4,4) from (3,3) passes.
            int offsetX = Mathf.Abs(_enemy.tallyBook.curXpos - _xPos);
            int offsetY = Mathf.Abs(_enemy.tallyBook.curYpos - _yPos);
            if (offsetX <= attackRange && offsetY <= attackRange)
            {
                return true;
            }
        }
        else if (attackType == AttackType.Bullet)
        {
            // Bullet: needs the same row-or-column and distance test as Common, and the path to
            // the target must also be open.
            if (_enemy.tallyBook.curXpos == _xPos || _enemy.tallyBook.curYpos == _yPos)
            {
                int offsetX = Mathf.Abs(_enemy.tallyBook.curXpos - _xPos);//差
                int offsetY = Mathf.Abs(_enemy.tallyBook.curYpos - _yPos);
                //计算距离
                if (offsetX + offsetY <= attackRange)
                {
                    // Because the target shares a row or column, the normalized direction is a
                    // unit step along one axis, such as (1,0) or (0,-1).
                    Vector2 direction = new Vector2(_enemy.tallyBook.curXpos, _enemy.tallyBook.curYpos) - new Vector2(_xPos, _yPos);
                    Vector2 normalizedDir = direction.normalized;
                    SceneObj obj;
                    // Walks cells 1 through attackRange-1 on layer 3; reaching the target returns
                    // true at once, and an object of any type other than Mob, Player or Bomb
                    // blocks the shot.
                    for (int i = 1; i < attackRange; i++)
                    {
                        int nx = _xPos + (int)normalizedDir.x * i;
                        int ny = _yPos + (int)normalizedDir.y * i;
                        obj = PlayerStage.Instance.GetSceneObj(nx, ny, 3);
                        if (obj == _enemy)
                        {
                            return true;
                        }
                        else if (obj != null)
                        {
                            if (obj.sceneObjType != SceneObjType.Mob &&
                               obj.sceneObjType != SceneObjType.Player && obj.sceneObjType != SceneObjType.Bomb)
                            {
                                return false;
                            }
                        }
                    }
                    // Returns true if the loop ends without hitting a blocking object.
                    return true;
                }
            }
        }
        else if (attackType == AttackType.Thunderbolt)
        {
            //计算距离
            int offsetX = Mathf.Abs(_enemy.tallyBook.curXpos - _xPos);//差
            // Thunderbolt: a diamond area using Manhattan distance, with no need to share a row or
            // column. With range 2, a target at (4,4) from (3,3) is in reach.
            int offsetY = Mathf.Abs(_enemy.tallyBook.curYpos - _yPos);
            if (offsetX + offsetY <= attackRange)
            {
                return true;
            }
        }

        return false;
    }

    public override PerformNode ExecuteBehavior(Actor _hurter)
    {
        // No action this turn if either side is dead, dropped or in spurious death, or if this
        // unit is immobilised or asleep; the caller gets null and not an empty sequence.
        if (isDie || tallyBook.isDeath || tallyBook.drop || tallyBook.isSpuriousDeath ||
            _hurter.tallyBook.isDeath || immobility > 0 || isSleep || _hurter.tallyBook.drop)
        {
            return null;
        }

        if (mobInfo.warningRange > 0)
        {
            // The warning check uses a square, so both offsets must be within warningRange. With
            // range 3, a target 4 columns away is ignored until it comes closer, and after that
            // the latch stays set.
            if (!clutch)
            {
                int offsetX = Mathf.Abs(_hurter.tallyBook.curXpos - this.xPos);
                int offsetY = Mathf.Abs(_hurter.tallyBook.curYpos - this.yPos);                
                if (offsetX > mobInfo.warningRange || offsetY > mobInfo.warningRange)
                {
                    return null;
                }
                clutch = true;
            }            
        }        

        // Builds the turn in a fixed order: round-enter effects, one action, then round-exit
        // effects. Each part is added only if it is not null.
        SequenceNode groupNode = NodePool.GetNode<SequenceNode>();

        PerformNode nodeEnterRound = PerformEnterRound();
        if (nodeEnterRound != null)
        {
            groupNode.AddNode(nodeEnterRound);
        }

        // Checked again because the round-enter effects may have killed this unit or put it in
        // spurious death.
        if (!tallyBook.isDeath && !tallyBook.isSpuriousDeath)
        {
            // Forced targeting comes first: if puppeter's actor is in reach, the taunt action
            // replaces the normal AI for this turn.
            if (puppeter != null && CanAttak(tallyBook.curXpos, tallyBook.curYpos, puppeter.actor))
            {
                var nodeChaofeng = PerformChaoFengNode();
                if (nodeChaofeng != null)
                {
                    groupNode.AddNode(nodeChaofeng);
                }
            }
            else
            {
                bool bHandle;
                PerformNode perform = PerformMobAI(out bHandle);
                // When the unit's own AI reports that it handled the turn, its node is used even
                // if it is null, and the common AI is not consulted.
                if (bHandle)
                {
                    if (perform != null)
                    {
                        groupNode.AddNode(perform);
                    }
                }
                else
                {
                    perform = PerformCommonAI(_hurter);
                    if (perform != null)
                    {
                        groupNode.AddNode(perform);
                    }
                }
            }
        }
        PerformNode nodeExitRound = PerformExitRound();
        if (nodeExitRound != null)
        {
            groupNode.AddNode(nodeExitRound);
        }

        return groupNode;
    }
    /// <summary>
    /// Looks at the neighbours in Utils.dirPoint order. The first walkable neighbour from which
    /// CanAttak succeeds is returned at once; otherwise every walkable neighbour is kept as a
    /// packed grid point for the fallback below.
    /// </summary>
    public bool GetDir(Actor hurter, Actor _onself, out int x, out int y)
    {
        List<int> valideGrids = new List<int>();

        for (int i = 0; i < Utils.dirPoint.Length; i++)
        {
            int newX = _onself.tallyBook.curXpos + (int)Utils.dirPoint[i].x;
            int newY = _onself.tallyBook.curYpos + (int)Utils.dirPoint[i].y;
            if (PlayerStage.Instance.GetWalkable(newX, newY, this))
            {
                if (CanAttak(newX, newY, hurter))
                {
                    x = newX;
                    y = newY;
                    return true;
                }
                else
                {
                    valideGrids.Add(DraviLix.GridMap.GetPoint(newX, newY));
                }
            }
        }
        //当前周围格子都不满足时,找一个最近的
        if (valideGrids.Count == 0)
        {
            // No walkable neighbour at all: the outputs are zeroed and false tells the caller not
            // to move.
            x = 0;
            y = 0;
            return false;
        }
        else
        {
            // Falls back to the walkable neighbour nearest the target by Manhattan distance. On a
            // tie the earlier neighbour in dirPoint order wins, because the test is strict (<).
            int dist = int.MaxValue;
            x = 0;
            y = 0;
            for (int i = 0; i < valideGrids.Count; i++)
            {
                int ox = Mathf.Abs(DraviLix.GridMap.GetX(valideGrids[i]) - hurter.tallyBook.curXpos);
                int oy = Mathf.Abs(DraviLix.GridMap.GetY(valideGrids[i]) - hurter.tallyBook.curYpos);
                if (ox + oy < dist)
                {
                    dist = ox + oy;
                    x = DraviLix.GridMap.GetX(valideGrids[i]);
                    y = DraviLix.GridMap.GetY(valideGrids[i]);
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Secret-area version of GetDir: it only returns a neighbour from which the target can be
    /// attacked, and there is no nearest-cell fallback.
    /// </summary>
    public bool GetSecretDir(Actor hurter, Actor _onself, out int x, out int y)
    {
        x = 0; y = 0;
        for (int i = 0; i < Utils.dirPoint.Length; i++)
        {
            int newX = _onself.tallyBook.curXpos + (int)Utils.dirPoint[i].x;
            int newY = _onself.tallyBook.curYpos + (int)Utils.dirPoint[i].y;
            if (PlayerStage.Instance.GetWalkable(newX, newY, this))
            {
                if (CanAttak(newX, newY, hurter))
                {
                    x = newX;
                    y = newY;
                    return true;
                }
            }
        }
        return false;
    }

    public PerformNode PerformMoveNode(Actor _hurter)
    {
        PerformNode nodeMoveTo = null;
        // Secret-area stages move only one step, and only into attack position. Other stages
        // prefer the target's precomputed path and fall back to GetDir when there is no path.
        if (PlayerStage.Instance.stageType == StageType.SecretAreaStage)
        {
            int xx, yy;
            if (GetSecretDir(_hurter, this, out xx, out yy))
            {
                nodeMoveTo = PerformMoveTo(xx, yy);
            }
        }
        else
        {
            List<XyNode> listToPlayer = _hurter.tallyBook.GetToActorPath(this);
            if (listToPlayer != null)
            {
                nodeMoveTo = this.PerformMoveTo(listToPlayer);
            }
            else
            {
                int xx, yy;
                if (GetDir(_hurter, this, out xx, out yy))
                {
                    nodeMoveTo = this.PerformMoveTo(xx, yy);
                }
            }
        }            
        return nodeMoveTo;
    }

    /// <summary>
    /// 通用AI
    /// </summary>
    /// <param name="_hurter"></param>
    /// <returns></returns>
    public PerformNode PerformCommonAI(Actor _hurter)
    {
        // An attack is preferred; movement is tried only when no attack is possible and isMabi is
        // false. The result may still be null.
        PerformNode node = PerformTryAttack(_hurter);
        if (node == null && !isMabi)
        {
            node = PerformMoveNode(_hurter);
        }
        return node;
    }


    /// <summary>
    /// 尝试攻击
    /// </summary>
    /// <param name="_hurter"></param>
    /// <returns></returns>
    protected PerformNode PerformTryAttack(Actor _hurter)
    {        
        // A null target yields null, not an exception.
        if (_hurter != null && CanAttak(tallyBook.curXpos, tallyBook.curYpos, _hurter))
        {
            return PerformAttackNode(_hurter);
        }
        return null;
    }

    /// <summary>
    /// 对 仇之人 发起行动
    /// </summary>
    /// <returns></returns>
    public PerformNode PerformTryAttack()
    {
        // The player is tried first, then the slave if one exists; the first attack node found is
        // returned.
        PerformNode nodeAttack = PerformTryAttack(PlayerStage.Instance.player);
        if (nodeAttack != null)
        {
            return nodeAttack;
        }
        if (PlayerStage.Instance.slave != null)
        {
            return PerformTryAttack(PlayerStage.Instance.slave);
        }
        return null;
    }

    /// <summary>
    /// 首先向指定方向寻找，简单的逻辑。
    /// </summary>
    public bool GetNextPoint(MoveDirection movedir, out int _x, out int _y)
    {
        // MoveDirection is cast straight to an index into Utils.dirPoint, so the enum's order has
        // to match the order of that array.
        Vector2 dir = Utils.dirPoint[(int)movedir];
        _x = 0;
        _y = 0;
        if (PlayerStage.Instance.GetWalkable((int)dir.x + xPos, (int)dir.y + yPos, this))
        {
            _x = (int)dir.x + xPos;
            _y = (int)dir.y + yPos;
            return true;
        }
        return false;
    }
    /// <summary>
    /// 怪物死亡
    /// </summary>
    public override void OnDeath()
    {        
        // All death handling depends on DestroyOneself() returning true; otherwise nothing below
        // runs, including base.OnDeath.
        if (DestroyOneself())
        {
            DeadEffect();            
            base.OnDeath();

            if (!string.IsNullOrEmpty(sceneObjData.openArea))
            {
                //解锁区域
                PlayerStage.tileMapMng.TileArea(sceneObjData.openArea);
            }

            // Gold, experience and drop rewards are skipped while MainGame.Instance.isChallenge is
            // set. The stage-specific rewards and the events further down still fire.
            if (MainGame.Instance.isChallenge == false)
            {
                //掉落
                if (mobInfo.rewardId != 0)
                {
                    Utils.HarvestReward(mobInfo.rewardId);
                }

                if (mobInfo.oneRewardId != 0)
                {
                    ScenePassManager.GetInst().AddOneReward(mobInfo.configID, mobInfo.oneRewardId);
                }

                //增加玩家的经验，金钱
                PlayerInfo.instance.gold += PlayerInfo.instance.GetSpecGold(mobInfo.rewardGold, RewardFromType.killMob);
                // A kill uses up one charge of tripleExpCount, but only when the unit gives
                // positive exp; for example 40 exp with one charge left gives 120 exp and 0
                // charges.
                int exp = mobInfo.rewardExp;
                if (exp > 0)
                {
                    if (PlayerInfo.instance.tripleExpCount > 0)
                    {
                        PlayerInfo.instance.tripleExpCount--;
                        exp *= 3;
                    }
                }
                int slaveAddition;
                // GetSpecExp returns the player's share and puts slaveAddition in its out
                // parameter. The slave then gets playerAddition minus slaveAddition, and only if
                // it exists, still has hp, and the player gained something.
                int playerAddition = PlayerInfo.instance.GetSpecExp(exp, RewardFromType.killMob, out slaveAddition);

                PlayerInfo.instance.exp += playerAddition;
                if (playerAddition > 0 && PlayerStage.Instance.slave != null)
                {
                    var slaveInfo = PlayerStage.Instance.slave.GetSlaveInfo();
                    if (slaveInfo != null && slaveInfo.hp > 0)
                    {
                        slaveInfo.exp += playerAddition - slaveAddition;
                    }
                }

                // Kills on these two named maps add to a separate counter.
                if (PlayerStage.Instance.tileMapName == "scene90114" || PlayerStage.Instance.tileMapName == "scene90115")
                {
                    PlayerInfo.instance.anQiYuanKillCount += 1;
                }
            }
            //.............加积分
            StageType stageType = Stage.GetCurStageType();

            if (stageType == StageType.SecretAreaStage)
            {
                // Secret-area rewards go through each entry of the unit's reward list. Each entry
                // with protectExp uses up its own tripleExpCount charge, so a list with two exp
                // entries can use two charges.
                List<MobRewardData> mrList = mobInfo.GetMobRewardDataList();
                if (mrList != null)
                {
                    for (int i = 0; i < mrList.Count; i++)
                    {
                        if (mrList[i].rewardID > 0)
                        {
                            Utils.HarvestReward(mrList[i].rewardID);
                        }
                        if (mrList[i].protectExp > 0)
                        {
                            int exp = (int)mrList[i].protectExp;
                            if (PlayerInfo.instance.tripleExpCount > 0)
                            {
                                PlayerInfo.instance.tripleExpCount--;
                                exp *= 3;
                            }
                            int slaveAddition;
                            int playerAddition = PlayerInfo.instance.GetSpecExp(exp, RewardFromType.killMob, out slaveAddition);
                            PlayerInfo.instance.exp += playerAddition;
                            if (PlayerStage.Instance.slave != null)
                            {
                                var slaveInfo = PlayerStage.Instance.slave.GetSlaveInfo();
                                if (slaveInfo != null && slaveInfo.hp > 0)
                                {
                                    slaveInfo.exp += playerAddition - slaveAddition;
                                }
                            }
                        }
                        if (mrList[i].protectPoint > 0)
                        {
                            int point = (int)mrList[i].protectPoint;
                            // Random.Range with int arguments returns 0 up to, but not including,
                            // NumberConst.TENTHOUSAND, so the probability parameter is a threshold
                            // on that scale: 0 never doubles, and a value of
                            // NumberConst.TENTHOUSAND or more always does.
                            if (Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.famDoublePointRate, SpecPropertyParamType.probability))
                            {
                                point *= 2;
                            }
                            // Doubled points are added to both the total and the current point
                            // counters.
                            FamManager.GetInst().point += point;
                            FamManager.GetInst().nowPoint += point;
                        }
                    }
                    if (mobInfo.isSpec && Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.famSpecMobAwardRate, SpecPropertyParamType.probability))
                    {
                        BagManager.GetInst().AddItem(12);
                    }
                }
                // Counted on every death in a secret area, whether or not the reward list exists.
                FamManager.GetInst().nowMobNum++;
                if (mobInfo.isBoss)
                {
                    FamManager.GetInst().nowBossNum++;
                    // Keeps the highest boss level killed so far in this run.
                    FamManager.GetInst().nowBossLevel = (ProtectInt)Mathf.Max(level, (int)FamManager.GetInst().nowBossLevel);
                    int addExratio = PlayerInfo.instance.GetParam(SpecPropertyType.famBossExExpRate, SpecPropertyParamType.probability);
                    if (addExratio > 0)
                    {
                        // The bonus uses integer arithmetic: level 30 with a rate of 50 gives
                        // 30*50/100 = 15 extra exp, and any remainder is dropped.
                        PlayerInfo.instance.exp += mobInfo.level * addExratio / 100;
                    }
                    int addExGold = PlayerInfo.instance.GetParam(SpecPropertyType.famBossExGoldRate, SpecPropertyParamType.probability);
                    if (addExGold > 0)
                    {
                        PlayerInfo.instance.gold += mobInfo.level * addExGold / 100;
                    }
                }
            }
            else if (stageType == StageType.ClimbingTowerStage)
            {
                // Tower stages use the same per-entry reward steps as secret areas, but points go
                // to PlayerInfo.towerPoint and their own rate parameters are used.
                List<MobRewardData> mrList = mobInfo.GetMobRewardDataList();
                if (mrList != null)
                {
                    for (int i = 0; i < mrList.Count; i++)
                    {
                        if (mrList[i].rewardID > 0)
                        {
                            Utils.HarvestReward(mrList[i].rewardID);
                        }
                        if (mrList[i].protectExp > 0)
                        {
                            int exp = (int)mrList[i].protectExp;
                            if (PlayerInfo.instance.tripleExpCount > 0)
                            {
                                PlayerInfo.instance.tripleExpCount--;
                                exp *= 3;
                            }
                            int slaveAddition;
                            int playerAddition = PlayerInfo.instance.GetSpecExp(exp, RewardFromType.killMob, out slaveAddition);
                            PlayerInfo.instance.exp += playerAddition;
                            if (PlayerStage.Instance.slave != null)
                            {
                                var slaveInfo = PlayerStage.Instance.slave.GetSlaveInfo();
                                if (slaveInfo != null && slaveInfo.hp > 0)
                                {
                                    slaveInfo.exp += playerAddition - slaveAddition;
                                }
                            }
                        }
                        if (mrList[i].protectPoint > 0)
                        {
                            int point = (int)mrList[i].protectPoint;
                            if (Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.towerDoublePointRate, SpecPropertyParamType.probability))
                            {
                                point *= 2;
                            }
                            PlayerInfo.instance.towerPoint += point;
                        }
                    }
                    if (mobInfo.isSpec && Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.towerSpecMobAwardRate, SpecPropertyParamType.probability))
                    {
                        BagManager.GetInst().AddItem(BagManager.slaveExpBook);
                    }
                }
            }

            // Unlocks the unit's handbook entry when it has one (handbookId is not 0).
            if (mobInfo.handbookId != 0)
            {
                EventGenerator.FireEvent(GeneratorType.HandBookOpen, mobInfo.handbookId);
            }

            //杀怪物
            EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.mobnum, 1, AchievementUpdateType.add, 0);

            if (mobInfo.isBoss)
            {
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.boss, 1, AchievementUpdateType.add, mobInfo.configID);
            }
            if (mobInfo.configID == 20034)
            {
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.buwangchuxin, 1, AchievementUpdateType.add, 0);
            }

            // Raises the player's highest killed level if this unit's level is higher.
            // OnPlayerAttrChange responds to that change by refreshing this unit's label.
            PlayerInfo.instance.highestKillLevel = System.Math.Max(mobInfo.level, PlayerInfo.instance.highestKillLevel);

            //怪物死亡，如果关联位置上是门， 那么开门
            int x = DraviLix.GridMap.GetX(sceneObjData.triggerID);
            // triggerID is a packed grid point; it is unpacked into x, y and layer, and if the
            // object found there is a Door it is opened.
            int y = DraviLix.GridMap.GetY(sceneObjData.triggerID);
            int layer = DraviLix.GridMap.GetLayer(sceneObjData.triggerID);
            SceneObj obj = PlayerStage.Instance.GetSceneObj(x, y, layer);
            if (obj != null)
            {
                switch (obj.sceneObjType)
                {
                    case SceneObjType.Door:
                        {
                            (obj as Door).OpenDoor();
                            break;
                        }                 
                    default:
                        break;
                }
            }
        }
    }
    public override void OnSpuriousDeath()
    {
        // Runs only while a unit of the Mob type is found at this cell and layer.
        if (PlayerStage.Instance.GetSceneObj(xPos, yPos, layer, SceneObjType.Mob) != null)
        {
            // Releases the label and the 3D model, then puts a skull sprite at the same cell,
            // parented to the tile map.
            PoolCtrl.Revert(mobName);
            mobName = null;
            this.DeadEffect();            
            PoolCtrl.Revert(actorCanvas);
            actorCanvas = null;
            
            spuriousCanvas = SpriteCanvasPool.Instance.GetSpriteCanvas("newsence", "Skull01_B");
            // canvas now refers to the skull, so code that reads canvas uses the sprite until the
            // unit recovers.
            canvas = spuriousCanvas;
            spuriousCanvas.name = mSceneObjType.ToString();
            
            tk2dTileMap tileMap = PlayerStage.tileMapMng.tileMap;
            spuriousCanvas.sceneObj = this;
            Utils.SetTransParent(spuriousCanvas.gameObject, tileMap.transform);
            spuriousCanvas.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight1);
            spuriousCanvas.transform.position = position;

            // The flag must be set before hp is assigned, so that the hp setter writes maxHp into
            // the saved record.
            spuriousDeath = true;
            this.hp = this.maxHp;
            // mobName was nulled above, so GetMobName makes a new label on the skull canvas.
            // ResetHpValue then uses the fixed (0,3,0) offset, because actorCanvas is null.
            mobName = GetMobName();
            ResetHpValue();
            // Raising immobility makes ExecuteBehavior return null and stops ShowAttackRange while
            // the unit is a skull; OnRecoverSpuriousDeath lowers it again.
            immobility++;
            RevertShadow();
        }
        
    }
    public override void OnRecoverSpuriousDeath()
    {
        // Same Mob-type check as OnSpuriousDeath before the skull is swapped back for the model.
        if (PlayerStage.Instance.GetSceneObj(xPos, yPos, layer, SceneObjType.Mob) != null)
        {
            PoolCtrl.Revert(mobName);
            mobName = null;
            
            PoolCtrl.Revert(spuriousCanvas);
            spuriousCanvas = null;            

            tk2dTileMap tileMap = PlayerStage.tileMapMng.tileMap;
            // The low 24 bits of spriteId index the sprite collection; the matching definition
            // gives the model id used to get a pooled actor canvas.
            tk2dSpriteDefinition def = tileMap.SpriteCollectionInst.spriteDefinitions[spriteId & 0xFFFFFF];
            this.spuriousDeath = false;
            immobility--;
            // Clamped so that recovering more times than the unit entered spurious death cannot
            // leave immobility below zero.
            immobility = Mathf.Max(immobility, 0);
            this.hp = this.maxHp;            

            actorCanvas = ActorCanvasPool.Instance.GetObject(def.fbxGUIID);
            canvas = actorCanvas;
            this.actorCanvas.SetLayer(0);
            actorCanvas.name = mSceneObjType.ToString();
            
            Utils.SetTransParent(actorCanvas.gameObject, tileMap.transform);
            this.actorCanvas.sceneObj = this;
            this.actorCanvas.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight1);
            actorCanvas.transform.position = position;

            // The new canvas starts in the stand animation facing moveDir, then gets a new label
            // and its shadow back.
            this.PlayAnimation(moveDir, "stand");
            mobName = GetMobName();
            ResetHpValue();
            ShowShadow();
        }
    }
    public override void OnAttack()
    {
        base.OnAttack();
        // The attack sound is optional; an empty name plays nothing.
        if (!string.IsNullOrEmpty(mobInfo.attackSound))
        {
            AudioSourceManager.Instance.PlaySound(mobInfo.attackSound);
        }
    }
    public override void OnHurt()
    {
        base.OnHurt();
    }
    protected override void OnSleepChange()
    {
        // Saves the awake state; OnInit reads it back to decide whether a rebuilt unit starts
        // asleep.
        sceneObjDynamic.boolParam = !isSleep;
        if (!isSleep && canvas != null)
        {
            // On waking, plays a one-off effect at the head transform, or at the cell position
            // when the model has no head transform.
            var particle = ParticlePool.Instance.GetObject("Prefabs/Effect/tanhao");
            Utils.SetTransParent(particle.gameObject, canvas.transform.parent);
            particle.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight3);
            particle.TurnOn = true;
            particle.transform.position = actorCanvas.headTrasn ? actorCanvas.headTrasn.position : position;
        }

        UpdateSleepEffect();
    }
    ParticleCtrl mParticleSleep = null;
    protected void UpdateSleepEffect()
    {
        // Keeps at most one sleep effect: it is created only when missing and a canvas exists, and
        // it is returned to the pool once the unit is awake.
        if (isSleep)
        {
            if (mParticleSleep == null && canvas != null)
            {
                mParticleSleep = ParticlePool.Instance.GetObject("Prefabs/Effect/Debuff_Sleep_H");
                Utils.SetTransParent(mParticleSleep.gameObject, canvas.transform.parent);
                mParticleSleep.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
                mParticleSleep.TurnOn = true;
                mParticleSleep.transform.position = position;
            }
        }
        else if (mParticleSleep != null)
        {
            PoolCtrl.Revert(mParticleSleep);
            mParticleSleep = null;
        }
    }
    public override void Destroy()
    {
        // Returns each pooled visual and clears its field, then removes the static coordinate
        // handler that OnInit added.
        base.Destroy();
        PoolCtrl.Revert(mParticleSleep);
        mParticleSleep = null;
        PoolCtrl.Revert(spuriousCanvas);
        spuriousCanvas = null;
        PoolCtrl.Revert(mobName);
        mobName = null;
        PoolCtrl.Revert(mMinIcon);
        mMinIcon = null;
        TileMapManager.sceneObjCoordinateChange -= AdditionEnemyChange;
    }
    public void ShowAttackRange()
    {
        // Nothing is shown while the unit is immobilised, which includes spurious death.
        if (immobility > 0)
        {
            return;
        }
        if (attackType == AttackType.Bullet || attackType == AttackType.Common)
        {
            // The string form of this object's hash code is the key, and HideAttackRange uses the
            // same key to remove the matching warning. The Range attack type has no branch here,
            // so nothing is shown for it.
            EarlyWarning.ShowWarning(this.GetHashCode().ToString(), new Vector2(xPos, yPos), attackRange);
        }
        else if (attackType == AttackType.Thunderbolt)
        {
            EarlyWarning.ShowWarning(this.GetHashCode().ToString(), xPos, yPos, attackRange);
        }
    }
    public void HideAttackRange()
    {
        EarlyWarning.HideWarning(this.GetHashCode().ToString());
    }

    public void SetAbilityLevel(int _level)
    {
        // Sets the same level on every ability impact of this unit.
        for (int i = 0; i < this.abilityImpacts.Count; i++)
        {            
            this.abilityImpacts[i].abilityInfo.level = _level;
        }
    }

    private void OnMobAttrChange(System.EventArgs _e)
    {
        // Ignores events with other argument types and events for other units' configs, by
        // checking that it is the same object.
        EventArgs<MobInfo, PropertyValueParam> param = _e as EventArgs<MobInfo, PropertyValueParam>;
        if (param == null)
        {
            return;
        }
        if (param.param1 != mobInfo)
        {
            return;
        }
        PropertyName name = param.param2.propertyName;
        switch (name)
        {
            case PropertyName.Level:
                {
                    // A level change only updates the label text.
                    ResetLevelValue();
                    break;
                }            
            case PropertyName.Hp:
            case PropertyName.MaxHp:
                {
                    // Hp or max-hp changes play the animated bar update, not the immediate
                    // SetValue.
                    ResetCurveValue();
                    break;
                }
        }
    }
    /// <summary>
    /// 重置血量
    /// </summary>
    private void ResetHpValue()
    {
        if (mobName == null)
        {
            return;
        }
        // The bar sits at the model's head height times the config scale. Without a model
        // (spurious death) it uses the fixed (0,3,0) offset. The fill is hp/maxHp as floats, so 30
        // of 120 fills 0.25.
        if (actorCanvas != null)
        {
            mobName.SetValue(actorCanvas.headTrasn.localPosition * mobInfo.scale, (float)hp / (float)maxHp);
        }
        else
        {
            mobName.SetValue(new Vector3(0, 3, 0), (float)hp / (float)maxHp);
        }        
    }

    /// <summary>
    /// 重置等级
    /// </summary>
    private void ResetLevelValue()
    {
        if (mobName == null)
        {
            return;
        }
        mobName.UpdateLevel(mobInfo.level);
    }

    /// <summary>
    /// 重置状态
    /// </summary>
    private void ResetCurveValue()
    {
        if (mobName == null)
        {
            return;
        }

        if (actorCanvas != null)
        {
            // Same placement and ratio as ResetHpValue, but uses the label's Play instead of
            // SetValue.
            mobName.Play(actorCanvas.headTrasn.localPosition * mobInfo.scale, (float)hp / (float)maxHp);
        }
        else
        {
            mobName.Play(new Vector3(0, 3, 0), (float)hp / (float)maxHp);
        }
    }

    /// <summary>
    /// 当玩家的数据属性变化时
    /// </summary>
    /// <param name="_e"></param>
    private void OnPlayerAttrChange(System.EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> param = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (param == null)
        {
            return;
        }
        PropertyName name = param.param2.propertyName;
        switch (name)
        {
            // Only the player's highest kill level matters here: the label level is redrawn when
            // it changes, since the label's level display is refreshed on that event.
            case PropertyName.HighestKillLevel:
                {
                    if (mobName != null)
                    {
                        mobName.UpdateLevel(mobInfo.level);
                    }                    
                    break;
                }
        }
    }
    protected override void Update()
    {
        base.Update();

        // Moves the minimap icon every frame to the unit's position, while both the icon and its
        // transform exist.
        if (mMinIcon != null && mMinIcon.trans != null)
        {
            mMinIcon.trans.position = position;
        }
    }

    protected override void OnAddBuff(BuffImpact _impact)
    {
        // Buff changes redraw the label's buff icons from the full buffImpact collection, not just
        // the impact passed in.
        if (mobName != null)
        {
            mobName.UpdateBuff(buffImpact);
        }
    }

    protected override void OnRemoveBuff(BuffImpact _impact)
    {
        if (mobName != null)
        {
            mobName.UpdateBuff(buffImpact);
        }
    }

    public override AttackType attackType
    {
        get
        {
            return mobInfo.attackType;
        }
    }
    public override WeaponType GetWeaponType()
    {
        return mobInfo.weaponType;
    }
    #endregion
}
