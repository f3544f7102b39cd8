/*
 * Builds one round's animation tree on the grid. If the round check passes and anchorageRount is
 * 0, the device helpers queue their effects into one ParallelNode, then the mobs' moves and
 * attacks follow. An exit node is always appended last, and the whole sequence is handed to
 * thingNode. The helpers also change device state as they queue nodes: trap parity, bomb rounds,
 * turret and sling hp, and the shared Summon and Flamethrower counters. ExitRound adds poison
 * floor effects and the HeBingImpact timer, and frees the obstacle cells recorded in
 * mListCurSummon.
 */
using System.Collections.Generic;
using UnityEngine;

public class OppositeRound : RoundBase
{
    public override void EnterRound()
    {
        // A failing round check returns before anything is built or executed, so not even the exit
        // node runs for this call.
        if (roundCheck != null && !roundCheck.Check())
            return;

        // root is a sequence, so its children play one after another: the device effects, then the
        // mob actions, then the exit node.
        SequenceNode root = NodePool.GetNode<SequenceNode>();
        // When anchorageRount is anything other than 0, base.EnterRound, the devices and the mobs
        // are all skipped, and the round consists only of the exit node.
        if(PlayerInfo.instance.anchorageRount == 0)
        {
            base.EnterRound();
            // Devices must be built before mobs. PrefromHunting removes a captured mob from
            // sceneObjDic's Mob list, so PerformMobNode, called next, gives that mob no behaviour
            // this round.
            PerformNode performNode = PerformSceneNode();
            root.AddNode(performNode);
            // PerformMobNode returns null when no mob produced a behaviour node, which is why the
            // result is only added when present.
            PerformNode mobNode = PerformMobNode();
            if (mobNode != null)
            {
                root.AddNode(mobNode);
            }
        }

        // The exit node is appended on every path past the round check and is given this round
        // through SetRound.
        ExitRoundNode exit = NodePool.GetNode<ExitRoundNode>();
        exit.SetRound(this);
        root.AddNode(exit);
        // Nothing plays while the tree is being built; all the queued nodes start only once root
        // is handed to thingNode here.
        thingNode.ExecuteNode(root);
    }


    public override void Destroy()
    {
        base.Destroy();
    }

    //获取电路路径集合
    Dictionary<ElectricityPath, bool> GetElectricityPath(List<SceneObj> _sceneObjs)
    {
        // Pairs each Electricity object with its nearest neighbour on each of four sides and
        // returns the pairs as keys; the dictionary serves as a set and every value is true. For
        // example, objects at (2,1), (2,4), (2,6) and (5,4) give (2,4) the paths to (2,1), (2,6)
        // and (5,4).
        Dictionary<ElectricityPath, bool> pathDic = new Dictionary<ElectricityPath, bool>();
        // widthList groups objects by xPos (one column per key) and heightList by yPos (one row
        // per key). The lists hold references to the same objects as _sceneObjs, and an empty
        // input returns an empty dictionary.
        Dictionary<int, List<SceneObj>> widthList = new Dictionary<int, List<SceneObj>>();
        Dictionary<int, List<SceneObj>> heightList = new Dictionary<int, List<SceneObj>>();

        for (int i = 0; i < _sceneObjs.Count; i++)
        {
            List<SceneObj> widthSceneObjs = null;
            if (!widthList.TryGetValue(_sceneObjs[i].xPos, out widthSceneObjs))
            {
                widthSceneObjs = new List<SceneObj>();
                widthList[_sceneObjs[i].xPos] = widthSceneObjs;
            }
            widthSceneObjs.Add(_sceneObjs[i]);

            List<SceneObj> heightSceneObjs = null;
            if (!heightList.TryGetValue(_sceneObjs[i].yPos, out heightSceneObjs))
            {
                heightSceneObjs = new List<SceneObj>();
                heightList[_sceneObjs[i].yPos] = heightSceneObjs;
            }
            heightSceneObjs.Add(_sceneObjs[i]);
        }

        // Second pass: for each object, scans its own column and row for the closest object
        // strictly on either side. Another object on the exact same cell is never chosen, because
        // every comparison is strict.
        for (int i = 0; i < _sceneObjs.Count; i++)
        {
            List<SceneObj> width = null;
            widthList.TryGetValue(_sceneObjs[i].xPos, out width);
            List<SceneObj> height = null;
            heightList.TryGetValue(_sceneObjs[i].yPos, out height);

            SceneObj leftSc = null;
            SceneObj rightSc = null;
            SceneObj topSc = null;
            SceneObj bottomSc = null;
            if (width != null)
            {
                for (int j = 0; j < width.Count; j++)
                {
                    // leftSc ends up as the column member with the largest yPos below this object,
                    // and rightSc as the one with the smallest yPos above it. In a column at yPos
                    // 1, 4 and 6, the object at 4 gets leftSc at 1 and rightSc at 6.
                    if (width[j].yPos < _sceneObjs[i].yPos)
                    {
                        if (leftSc == null)
                        {
                            leftSc = width[j];
                        }
                        else if (leftSc.yPos < width[j].yPos)
                        {
                            leftSc = width[j];
                        }
                    }

                    if (width[j].yPos > _sceneObjs[i].yPos)
                    {
                        if (rightSc == null)
                        {
                            rightSc = width[j];
                        }
                        else if (rightSc.yPos > width[j].yPos)
                        {
                            rightSc = width[j];
                        }
                    }
                }
            }

            if (height != null)
            {
                for (int j = 0; j < height.Count; j++)
                {
                    // Along the row, bottomSc is the nearest object with a smaller xPos and topSc
                    // the nearest with a larger xPos, found by the same keep-the-closest rule.
                    if (height[j].xPos < _sceneObjs[i].xPos)
                    {
                        if (bottomSc == null)
                        {
                            bottomSc = height[j];
                        }
                        else if (bottomSc.xPos < height[j].xPos)
                        {
                            bottomSc = height[j];
                        }
                    }

                    if (height[j].xPos > _sceneObjs[i].xPos)
                    {
                        if (topSc == null)
                        {
                            topSc = height[j];
                        }
                        else if (topSc.xPos > height[j].xPos)
                        {
                            topSc = height[j];
                        }
                    }
                }
            }


            // Every neighbour found yields a path that starts at the current object. Neighbours
            // along a line are mutual, so a pair A and B produces one path from A and one from B.
            // The ContainsKey check only drops a path whose key compares equal under
            // ElectricityPath's equality.
            if (leftSc != null)
            {
                ElectricityPath path = new ElectricityPath();
                path.start = _sceneObjs[i];
                path.end = leftSc;
                if (!pathDic.ContainsKey(path))
                {
                    pathDic[path] = true;
                }
            }

            if (rightSc != null)
            {
                ElectricityPath path = new ElectricityPath();
                path.start = _sceneObjs[i];
                path.end = rightSc;
                if (!pathDic.ContainsKey(path))
                {
                    pathDic[path] = true;
                }
            }

            if (topSc != null)
            {
                ElectricityPath path = new ElectricityPath();
                path.start = _sceneObjs[i];
                path.end = topSc;
                if (!pathDic.ContainsKey(path))
                {
                    pathDic[path] = true;
                }
            }

            if (bottomSc != null)
            {
                ElectricityPath path = new ElectricityPath();
                path.start = _sceneObjs[i];
                path.end = bottomSc;
                if (!pathDic.ContainsKey(path))
                {
                    pathDic[path] = true;
                }
            }
        }

        return pathDic;
    }

    //电路路径上的actor
    void GetPath(ElectricityPath _electricityPath, System.Action<Actor> _actor)
    {
        // A path whose two ends share xPos is walked cell by cell along y. Every Mob, Player or
        // Slave found on the way is passed to the callback.
        if (_electricityPath.start.xPos == _electricityPath.end.xPos)
        {
            int width = _electricityPath.start.xPos;
            // Min and Max make the walk independent of which end is start: ends at yPos 6 and 2
            // walk y from 2 up to 6.
            int startHeight = Mathf.Min(_electricityPath.start.yPos, _electricityPath.end.yPos);
            int endHeight = Mathf.Max(_electricityPath.start.yPos, _electricityPath.end.yPos);
            for (int i = startHeight; i <= endHeight; i++)
            {
                SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(width, i);
                if (sceneObj != null)
                {
                    if (sceneObj.sceneObjType == SceneObjType.Mob || sceneObj.sceneObjType == SceneObjType.Player || sceneObj.sceneObjType == SceneObjType.Slave)
                    {
                        // A null callback skips the invocation, but the cells are still looked up.
                        if (_actor != null)
                        {
                            _actor(sceneObj as Actor);
                        }
                    }
                }
            }
        }

        // A path whose ends share yPos is walked along x in the same way, with the same Mob,
        // Player and Slave filter.
        if (_electricityPath.start.yPos == _electricityPath.end.yPos)
        {
            int height = _electricityPath.start.yPos;
            // As above, the walk starts from the smaller xPos, whichever end is start.
            int startWidth = Mathf.Min(_electricityPath.start.xPos, _electricityPath.end.xPos);
            int endWidth = Mathf.Max(_electricityPath.start.xPos, _electricityPath.end.xPos);
            for (int i = startWidth; i < endWidth; i++)
            {
                SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(i, height);
                if (sceneObj != null)
                {
                    if (sceneObj.sceneObjType == SceneObjType.Mob || sceneObj.sceneObjType == SceneObjType.Player || sceneObj.sceneObjType == SceneObjType.Slave)
                    {
                        if (_actor != null)
                        {
                            _actor(sceneObj as Actor);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every device helper appends into this single ParallelNode, so all device effects play at the
    /// same time. Their computations still run in this order, and each helper may change device
    /// state as it goes.
    /// </summary>
    PerformNode PerformSceneNode()
    {
        ParallelNode parallelNode = NodePool.GetNode<ParallelNode>();
        PerformElectricity(parallelNode);
        PerformTrap(parallelNode);
        PrefromHunting(parallelNode);
        PerformBomb(parallelNode);
        PrefromTurret(parallelNode);
        PrefromSling(parallelNode);
        PrefromSummon(parallelNode);
        PrefromFlamethrower(parallelNode);
        return parallelNode;
    }

    /// <summary>
    /// Extends the base exit node with this round's upkeep: poison floors, the HeBingImpact timer
    /// and the release of summon cells.
    /// </summary>
    public override ParallelNode ExitRound()
    {
        ParallelNode parallelNode = base.ExitRound();
        // PrefromPoisonFloor returns null when no living actor stands on a poison floor or none
        // exist.
        parallelNode.AddNode(PrefromPoisonFloor());
        // roundCount only advances while HeBingImpact.curMob holds something, and pauses
        // otherwise. Starting from 0, the 21st such round makes it 21, which is above 20, so
        // CreateMob runs and the count returns to 0.
        if (HeBingImpact.curMob.Count > 0)
        {
            HeBingImpact.roundCount++;
            if (HeBingImpact.roundCount > 20)
            {
                HeBingImpact.CreateMob();
                HeBingImpact.roundCount = 0;
            }
        }

        // Clears the obstacle flag that PrefromSummon set on each summon cell, for every non-null
        // entry in mListCurSummon.
        for (int i = 0; i < mListCurSummon.Count; i++)
        {
            if (mListCurSummon[i] != null)
            {
                PlayerStage.tileMapMng.SetObstacle(mListCurSummon[i].xPos, mListCurSummon[i].yPos, false);
            }
        }

        return parallelNode;
    }

    //电网
    void PerformElectricity(ParallelNode _parallelNode)
    {
        // For each path from GetElectricityPath, every living actor on the path gets its own
        // sequence, which holds a parallel node with the shock effect and the hp loss. The bolt
        // graphic for the path is queued only if at least one living actor was hit, tracked
        // through hasBolt, which the lambda captures and sets.
        if (sceneObjDic.ContainsKey(SceneObjType.Electricity))
        {
            Dictionary<ElectricityPath, bool>.Enumerator enumerator = GetElectricityPath(sceneObjDic[SceneObjType.Electricity]).GetEnumerator();
            while (enumerator.MoveNext())
            {
                bool hasBolt = false;
                GetPath(enumerator.Current.Key, (Actor actor) =>
                {
                    // Actors already marked dead in tallyBook are skipped, and they do not light
                    // the bolt either.
                    if (!actor.tallyBook.isDeath)
                    {
                        hasBolt = true;
                        SequenceNode sequencePerform = NodePool.GetNode<SequenceNode>();
                        _parallelNode.AddNode(sequencePerform);

                        ParallelNode elecParallel = NodePool.GetNode<ParallelNode>();
                        sequencePerform.AddNode(elecParallel);

                        ElectricShockNode electricShockNode = NodePool.GetNode<ElectricShockNode>();
                        electricShockNode.SetActor(actor);
                        elecParallel.AddNode(electricShockNode);

                        // Damage is the actor's own value for the dianTa building type, applied
                        // negated in the thunder colour. If PerformHp gives no node, the parallel
                        // node keeps only the shock.
                        int hp = actor.GetBuildIngDamage(BuildingSkillType.dianTa);
                        PerformNode performNode = actor.PerformHp(-hp, GameUtils.thunderDamageColor);
                        if (performNode != null)
                        {
                            elecParallel.AddNode(performNode);
                        }

                        // 雷电伤害成就 
                        if (actor is Player)
                        {
                            // Only a Player hit counts toward this achievement, adding 1 per
                            // shock. A path holding both a Mob and the Player therefore fires it
                            // once.
                            EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.diantaHurt, 1);
                        }
                    }
                });

                if (hasBolt)
                {
                    // The bolt node is added to the shared parallel node next to the actors'
                    // sequences, so the line and the shocks play together.
                    BoltPathNode boltPathNode = NodePool.GetNode<BoltPathNode>();
                    Electricity startElectricity = enumerator.Current.Key.start as Electricity;
                    Electricity endElectricity = enumerator.Current.Key.end as Electricity;
                    boltPathNode.SetBolt(startElectricity, endElectricity);
                    _parallelNode.AddNode(boltPathNode);
                }
            }
        }
    }

    //陷阱
    void PerformTrap(ParallelNode _parallelNode)
    {
        // A trap fires only when triggerValue is even, and the value is incremented in both
        // branches. Each trap therefore alternates: 0 fires and becomes 1, 1 is skipped and
        // becomes 2, and 2 fires again.
        if (sceneObjDic.ContainsKey(SceneObjType.Trap))
        {
            List<SceneObj> traps = sceneObjDic[SceneObjType.Trap];
            for (int i = 0; i < traps.Count; i++)
            {
                Trap trap = traps[i] as Trap;
                if (trap.triggerValue % 2 == 0)
                {
                    trap.triggerValue++;
                    SequenceNode sequencePerform = NodePool.GetNode<SequenceNode>();
                    TrapNode trapNode = NodePool.GetNode<TrapNode>();
                    trapNode.SetTrap(trap);
                    sequencePerform.AddNode(trapNode);

                    // Target priority in the search around the trap, called with 3, is Mob, then
                    // Player, then Slave. At most one actor is hurt per firing, using its xianJin
                    // building damage.
                    SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(trap.xPos, trap.yPos, 3, SceneObjType.Mob);

                    //触发范围上没有怪物，给角色或者奴隶加伤害
                    if (sceneObj == null)
                    {
                        sceneObj = PlayerStage.Instance.GetSceneObj(trap.xPos, trap.yPos, 3, SceneObjType.Player);
                        if (sceneObj == null)
                            sceneObj = PlayerStage.Instance.GetSceneObj(trap.xPos, trap.yPos, 3, SceneObjType.Slave);
                    }

                    if (sceneObj != null)
                    {
                        Actor actor = sceneObj as Actor;
                        int hp = actor.GetBuildIngDamage(BuildingSkillType.xianJin);
                        PerformNode performNode = actor.PerformHp(-hp, Color.red);
                        sequencePerform.AddNode(performNode);

                        if (actor is Player)
                        {
                            EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.xianjinHurt, 1);
                        }
                    }

                    // The trap sequence is queued even when no actor was found, so the trap
                    // animation plays on every firing round.
                    _parallelNode.AddNode(sequencePerform);
                }
                else
                {
                    trap.triggerValue++;
                }
            }
        }
    }

    //炸弹
    void PerformBomb(ParallelNode _parallelNode)
    {
        // A bomb that is not ready (canBomb false) only advances curRound. A ready bomb queues its
        // animation and hurts every Actor that GetSceneObjByRange reports within range 1 of it.
        if (sceneObjDic.ContainsKey(SceneObjType.Bomb))
        {
            List<SceneObj> bombs = sceneObjDic[SceneObjType.Bomb];
            for (int i = 0; i < bombs.Count; i++)
            {
                Bomb bomb = bombs[i] as Bomb;
                if (bomb.canBomb)
                {
                    BombNode bombNode = NodePool.GetNode<BombNode>();
                    bombNode.SetBomb(bomb);
                    _parallelNode.AddNode(bombNode);

                    PlayerStage.Instance.GetSceneObjByRange(bomb.xPos, bomb.yPos, 1, (SceneObj obj) =>
                    {
                        Actor actor = obj as Actor;
                        if (actor != null)
                        {
                            bombNode.AddHurtActor(actor);
                            int hp = 0;
                            // A bomb damage of 0 means each actor's own zhaDan building damage is
                            // used. Any other value is applied as it is, so a damage of 40 costs
                            // every actor in range 40.
                            if (bomb.damage == 0)
                            {
                                hp = actor.GetBuildIngDamage(BuildingSkillType.zhaDan);
                            }
                            else
                            {
                                hp = bomb.damage;
                            }
                            PerformNode performNode = actor.PerformHp(-hp, Color.red, HurtText.MoveType.Middle, 35);
                            // Hurt nodes go straight into the shared parallel node, so they play
                            // alongside the bomb animation rather than after it. AddHurtActor
                            // still records each actor on the bomb node.
                            _parallelNode.AddNode(performNode);
                        }
                    });
                }
                else
                {
                    bomb.curRound++;
                }
            }
        }
    }


    //炮台
    void PrefromTurret(ParallelNode _parallelNode)
    {
        //炮台
        if (sceneObjDic.ContainsKey(SceneObjType.Turret))
        {
            // Each turret tries its directions in turn and fires along the first one whose ray
            // meets an actor, so it fires at most once per round.
            List<SceneObj> turrets = sceneObjDic[SceneObjType.Turret];
            for (int i = 0; i < turrets.Count; i++)
            {
                Turret turret = turrets[i] as Turret;
                TurretAttackNode attackNode = NodePool.GetNode<TurretAttackNode>();

                TurretBulletNode bulletNode = NodePool.GetNode<TurretBulletNode>();
                attackNode.AddNode(bulletNode);

                for (int k = 0; k < Utils.dirPoint.Length; k++)
                {
                    // Directions start from the turret's moveDir and wrap around. With four
                    // entries in Utils.dirPoint and moveDir 2, the order is 2, 3, 0, 1.
                    int index = ((int)turret.moveDir + k) % Utils.dirPoint.Length;
                    Vector2 delPoint = Utils.dirPoint[index];
                    bool attackActor = false;
                    // The attack and bullet nodes are retargeted for each direction tried, so when
                    // the loop stops they carry the direction that fired.
                    attackNode.SetAttacker(turret, (MoveDirection)index);
                    bulletNode.SetTurret(turret, (MoveDirection)index);
                    // The ray checks cells from 1 to attackRange away. Wall and Pillar end it, but
                    // actors do not, so one shot can hit several actors standing in a line, each
                    // with its own nuChe damage.
                    for (int j = 1; j <= turret.attackRange; j++)
                    {
                        int x = turret.xPos + (int)(delPoint.x * j);
                        int y = turret.yPos + (int)(delPoint.y * j);

                        SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(x, y);

                        bool breakLoop = false;
                        if (sceneObj != null)
                        {
                            switch (sceneObj.sceneObjType)
                            {
                                case SceneObjType.Wall:
                                case SceneObjType.Pillar:
                                    breakLoop = true;
                                    break;
                                case SceneObjType.Slave:
                                    {
                                        Slave slave = sceneObj as Slave;
                                        int buildHp = slave.GetBuildIngDamage(BuildingSkillType.nuChe);
                                        PerformNode slavePerform = slave.PerformHp(-buildHp, Color.red);
                                        bulletNode.AddNode(slave, slavePerform);
                                        attackActor = true;
                                        break;
                                    }
                                case SceneObjType.Mob:
                                    {
                                        Mob mob = sceneObj as Mob;
                                        int hp = mob.GetBuildIngDamage(BuildingSkillType.nuChe);
                                        PerformNode performNode = mob.PerformHp(-hp, Color.red);
                                        bulletNode.AddNode(mob, performNode);
                                        attackActor = true;

                                        // Here player is the class-level member, not the local
                                        // declared in the Player case. The NuCheShuImpact effect
                                        // is added only if the mob is neither dead nor
                                        // isSpuriousDeath, the turret is IsCreate with hp above 0,
                                        // and the ability level is above 0.
                                        if (!mob.tallyBook.isDeath && !mob.tallyBook.isSpuriousDeath && turret.IsCreate() && turret.hp > 0 && player != null)
                                        {
                                            NuCheShuImpact nuCheShuImpact = player.GetAbilityImpact<NuCheShuImpact>();
                                            // 进入血炮状态 有承伤效果
                                            if (nuCheShuImpact != null && nuCheShuImpact.abilityInfo.level > 0)
                                            {
                                                bulletNode.AddNode(mob, nuCheShuImpact.OnPerformDamage(mob));
                                            }
                                        }
                                        break;
                                    }
                                case SceneObjType.Player:
                                    {
                                        Player player = sceneObj as Player;
                                        int hp = player.GetBuildIngDamage(BuildingSkillType.nuChe);
                                        PerformNode performNode = player.PerformHp(-hp, Color.red);
                                        bulletNode.AddNode(player, performNode);
                                        attackActor = true;

                                        // 成就
                                        EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.nucheHurt, 1);
                                        break;
                                    }

                            }
                        }

                        if (breakLoop)
                        {
                            break;
                        }
                    }

                    // A direction that hit no actor queues nothing, and the loop moves on to the
                    // next direction.
                    if (attackActor)
                    {
                        // 炮台有血限制
                        if (turret.IsCreate())
                        {
                            // 剩余1血时破坏 播放动画破坏
                            if (turret.hp <= 0)
                            {
                                // At hp 0 the shot still plays, and PerformDeath is placed after
                                // it in one sequence, so the death node plays only after the
                                // attack node.
                                SequenceNode deathSequence = NodePool.GetNode<SequenceNode>();
                                _parallelNode.AddNode(deathSequence);
                                deathSequence.AddNode(attackNode);
                                deathSequence.AddNode(turret.PerformDeath());
                            }
                            else
                            {
                                // Each shot fired with hp left costs 1. A created turret with hp 2
                                // fires at 2 and at 1, then fires once more at 0, followed by its
                                // death.
                                turret.hp--;
                                _parallelNode.AddNode(attackNode);
                            }
                        }
                        else
                        {
                            // Turrets that are not IsCreate have no hp limit and fire every round
                            // they find a target.
                            _parallelNode.AddNode(attackNode);
                        }

                        // Leaving the direction loop here stops any later direction from being
                        // tried this round.
                        break;
                    }
                }
            }
        }
    }


    //投石车
    void PrefromSling(ParallelNode _parallelNode)
    {
        //投石车
        if (sceneObjDic.ContainsKey(SceneObjType.Sling))
        {
            // Each sling picks at most one living Mob, Player or Slave. It searches directions
            // starting from its moveDir, and within a direction it checks from attackRange down to
            // 2. The farthest target in the first direction that has one wins, and the adjacent
            // cell is never a target.
            List<SceneObj> slings = sceneObjDic[SceneObjType.Sling];
            for (int i = 0; i < slings.Count; i++)
            {
                Sling sling = slings[i] as Sling;

                SceneObj attackObj = null;
                MoveDirection attackDir = MoveDirection.Backward;

                for (int k = 0; k < Utils.dirPoint.Length; k++)
                {
                    // attackDir is overwritten on every try. Its starting value of Backward only
                    // remains if Utils.dirPoint is empty, and then no target is found anyway.
                    attackDir = (MoveDirection)(((int)sling.moveDir + k) % Utils.dirPoint.Length);
                    Vector2 delPoint = Utils.dirPoint[(int)attackDir];
                    // With attackRange 4, the cells checked are 4, 3 and 2 away. No cell type ends
                    // the scan early.
                    for (int j = sling.attackRange; j >= 2; j--)
                    {
                        int x = sling.xPos + (int)(delPoint.x * j);
                        int y = sling.yPos + (int)(delPoint.y * j);

                        SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(x, y);
                        if (sceneObj != null)
                        {
                            if (sceneObj.sceneObjType == SceneObjType.Mob || sceneObj.sceneObjType == SceneObjType.Player || sceneObj.sceneObjType == SceneObjType.Slave)
                            {
                                Actor actor = sceneObj as Actor;
                                // Unlike the turret ray, the sling skips actors already marked
                                // dead when choosing its target.
                                if (actor != null && !actor.tallyBook.isDeath)
                                {
                                    attackObj = sceneObj;
                                    break;
                                }
                            }
                        }
                    }

                    // Once a target is found, the remaining directions are not searched.
                    if (attackObj != null)
                    {
                        break;
                    }
                }

                if (attackObj != null)
                {
                    SlingAttackNode attackNode = NodePool.GetNode<SlingAttackNode>();
                    attackNode.SetAttacker(sling, attackDir);

                    SlingBulletNode bulletNode = NodePool.GetNode<SlingBulletNode>();
                    bulletNode.SetSling(sling, attackObj);
                    attackNode.AddNode(bulletNode);

                    // Only the chosen actor is hurt, by its touShiQi building damage.
                    switch (attackObj.sceneObjType)
                    {
                        case SceneObjType.Mob:
                            {
                                Mob mob = attackObj as Mob;
                                int hp = mob.GetBuildIngDamage(BuildingSkillType.touShiQi);
                                PerformNode performNode = mob.PerformHp(-hp, Color.red);
                                bulletNode.AddNode(mob, performNode);

                                // player here is the class-level member, not the local of the
                                // Player case. TouShiCheShuImpact is added under the same kinds of
                                // checks as the turret's NuCheShuImpact.
                                if (!mob.tallyBook.isDeath && !mob.tallyBook.isSpuriousDeath && sling.IsCreate() && sling.hp > 0 && player != null)
                                {
                                    TouShiCheShuImpact touShiCheShuImpact = player.GetAbilityImpact<TouShiCheShuImpact>();
                                    // 进入偵车状态 有承伤效果
                                    if (touShiCheShuImpact != null && touShiCheShuImpact.abilityInfo.level > 0)
                                    {
                                        bulletNode.AddNode(mob, touShiCheShuImpact.OnPerformDamage(mob));
                                    }
                                }
                                break;
                            }
                        case SceneObjType.Slave:
                            {
                                Slave slave = attackObj as Slave;
                                int hp = slave.GetBuildIngDamage(BuildingSkillType.touShiQi);
                                PerformNode performNode = slave.PerformHp(-hp, Color.red);
                                bulletNode.AddNode(slave, performNode);
                                break;
                            }
                        case SceneObjType.Player:
                            {
                                Player player = attackObj as Player;
                                int hp = player.GetBuildIngDamage(BuildingSkillType.touShiQi);
                                PerformNode performNode = player.PerformHp(-hp, Color.red);
                                bulletNode.AddNode(player, performNode);
                                break;
                            }
                    }

                    // 投石车有血限制
                    if (sling.IsCreate())
                    {
                        // 剩余1血时破坏 播放动画破坏
                        if (sling.hp <= 0)
                        {
                            // hp works as for turrets: each shot with hp left costs 1, and a shot
                            // at hp 0 is followed by PerformDeath in one sequence.
                            SequenceNode deathSequence = NodePool.GetNode<SequenceNode>();
                            _parallelNode.AddNode(deathSequence);
                            deathSequence.AddNode(attackNode);
                            deathSequence.AddNode(sling.PerformDeath());
                        }
                        else
                        {
                            sling.hp--;
                            _parallelNode.AddNode(attackNode);
                        }
                    }
                    else
                    {
                        // Slings that are not IsCreate fire without any hp cost.
                        _parallelNode.AddNode(attackNode);
                    }
                }
            }
        }
    }

    //召唤
    void PrefromSummon(ParallelNode _parallelNode)
    {
        // Level data is looked up by the current tile map name. A missing entry, or a summonRound
        // of 0 or less, keeps the default of 5.
        LevelAwardData levelAwardData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(PlayerStage.Instance.tileMapName);
        int maxRound = 5; //吸血鬼城堡等特殊关卡 会有不同的召唤轮数
        if (levelAwardData != null && levelAwardData.summonRound > 0)
        {
            maxRound = levelAwardData.summonRound;
        }

        // Summon.curRound is one static counter shared by all summon points. With maxRound 5, a
        // triggering round sets it to 1, the next four raise it to 5, and the fifth call after the
        // trigger fires again.
        if (sceneObjDic.ContainsKey(SceneObjType.Summon))
        {
            if (Summon.curRound >= maxRound)
            {
                Summon.curRound = 1;
                List<SceneObj> summons = sceneObjDic[SceneObjType.Summon];

                // The index list lets the pick be random without repeats. An occupied pick is
                // removed and another is drawn until a free cell is found or no indices remain.
                List<int> indexs = new List<int>();
                for (int i = 0; i < summons.Count; i++)
                {
                    indexs.Add(i);
                }

                Summon selectSummon = null;
                while(indexs.Count > 0)
                {
                    // Random.Range with int arguments excludes its upper bound, so pos is always a
                    // valid index into indexs.
                    int pos = Random.Range(0, indexs.Count);
                    selectSummon = summons[indexs[pos]] as Summon;

                    if (PlayerStage.Instance.GetSceneObj(selectSummon.xPos, selectSummon.yPos) == null)
                    {
                        break;
                    }

                    selectSummon = null;
                    indexs.RemoveAt(pos);
                }

                // If every summon cell was occupied, nothing is summoned, but curRound has already
                // been reset to 1, so the next try waits for the full count again.
                if (selectSummon != null)
                {
                    SummonNode summonNode = NodePool.GetNode<SummonNode>();
                    summonNode.SetSummon(selectSummon);
                    _parallelNode.AddNode(summonNode);


                    // The cell is marked as an obstacle and recorded in mListCurSummon, so that
                    // ExitRound can clear the mark.
                    PlayerStage.tileMapMng.SetObstacle(selectSummon.xPos, selectSummon.yPos, true);
                    mListCurSummon.Add(selectSummon);
                }
            }
            else
            {
                Summon.curRound++;
            }

        }
    }

    //捕获
    void PrefromHunting(ParallelNode _parallelNode)
    {
        // A hunting spot only acts when a Mob stands on its cell. Empty cells and other actors are
        // ignored.
        if (sceneObjDic.ContainsKey(SceneObjType.Hunting))
        {
            List<SceneObj> huntings = sceneObjDic[SceneObjType.Hunting];
            for (int i = 0; i < huntings.Count; i++)
            {
                SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(huntings[i].xPos, huntings[i].yPos);
                if (sceneObj != null && sceneObj.sceneObjType == SceneObjType.Mob)
                {
                    Hunting hunting = huntings[i] as Hunting;
                    // Only mobs with slaveID above 0 can be captured, and IsProbability decides
                    // whether this attempt succeeds.
                    if ((sceneObj as Mob).mobInfo.slaveID > 0)
                    {
                        if (hunting.IsProbability())
                        {
                            CaptureNode captureNode = NodePool.GetNode<CaptureNode>();
                            captureNode.SetMob(hunting, sceneObj as Mob);
                            _parallelNode.AddNode(captureNode);
                            // The captured mob is removed from sceneObjDic's Mob list, so
                            // PerformMobNode, which runs after the device helpers, gives it no
                            // behaviour this round.
                            if (sceneObjDic.ContainsKey(SceneObjType.Mob))
                            {
                                sceneObjDic[SceneObjType.Mob].Remove(sceneObj);
                            }
                        }
                        else
                        {
                            // A failed roll and a mob with slaveID of 0 or less each queue a
                            // CaptureNode with no mob and their own numeric argument.
                            CaptureNode captureNode = NodePool.GetNode<CaptureNode>();
                            captureNode.SetMob(hunting, null, 170);
                            _parallelNode.AddNode(captureNode);
                        }
                    }
                    else
                    {
                        CaptureNode captureNode = NodePool.GetNode<CaptureNode>();
                        captureNode.SetMob(hunting, null, 174);
                        _parallelNode.AddNode(captureNode);
                    }
                }
            }
        }
    }

    //焰火
    void PrefromFlamethrower(ParallelNode _parallelNode)
    {
        // Flamethrower.maxRound is static. Level data above 0 overwrites it; otherwise it keeps
        // whatever value it already had.
        LevelAwardData levelAwardData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(PlayerStage.Instance.tileMapName);
        if (levelAwardData != null && levelAwardData.flamethrowerRound > 0)
        {
            Flamethrower.maxRound = levelAwardData.flamethrowerRound;
        }


        List<SceneObj> flamethrowers;
        // Only activated flamethrowers take part. They are split into unfinished ones, which take
        // a turn, and finished ones, which can be restarted to fill the quota.
        if (sceneObjDic.TryGetValue(SceneObjType.Flamethrower, out flamethrowers))
        {
            if (flamethrowers == null || flamethrowers.Count <= 0)
                return;

            List<Flamethrower> activates = new List<Flamethrower>();
            List<Flamethrower> noFinishs = new List<Flamethrower>();
            List<Flamethrower> finishs = new List<Flamethrower>();

            for (int i = 0; i < flamethrowers.Count; i++)
            {
                Flamethrower fire = flamethrowers[i] as Flamethrower;
                if (fire.hasActivate)
                {
                    activates.Add(fire);

                    if (!fire.hasFinish)
                    {
                        noFinishs.Add(fire);
                    }
                    else
                    {
                        finishs.Add(fire);
                    }
                }
            }

            if (activates.Count <= 0)
            {
                return;
            }

            // The required number of running flamethrowers is read only from the first activated
            // one's count.
            int requireCount = activates[0].count;
            // If count is 3 and only 1 is unfinished while 4 are finished, two finished ones are
            // picked at random, get curRound 0 and join this turn. Picking also stops when no
            // finished ones remain.
            if (noFinishs.Count < requireCount)
            {
                while(finishs.Count > 0)
                {
                    int pos = Random.Range(0, finishs.Count);
                    noFinishs.Add(finishs[pos]);
                    finishs[pos].curRound = 0;
                    finishs.RemoveAt(pos);
                    if (noFinishs.Count >= requireCount)
                    {
                        break;
                    }
                }
            }

            // Returning here, like the earlier returns, skips the pathfinding rebuild at the end
            // of the method.
            if (noFinishs.Count == 0)
            {
                return;
            }

            bool hasFinish = false;

            for (int i = 0; i < noFinishs.Count; i++)
            {
                // OnTurn advances each running flamethrower, and only those whose hasFinish is
                // true afterwards deliver an effect this round.
                noFinishs[i].OnTurn();
                if (noFinishs[i].hasFinish)
                {
                    FlameType flameType = noFinishs[i].flameType;
                    switch (flameType)
                    {
                        case FlameType.loop:
                            {
                                // loop flames hurt only the player, and only when the player
                                // stands on the flame's own cell. They never set hasFinish below.
                                if (player.xPos == noFinishs[i].xPos && player.yPos == noFinishs[i].yPos)
                                {
                                    PerformNode performNode = player.PerformHp(-noFinishs[i].damage, Color.red, HurtText.MoveType.Middle, 35);
                                    _parallelNode.AddNode(performNode);
                                }
                            }
                            break;
                        case FlameType.once:
                            {
                                hasFinish = true;
                                Actor actor = PlayerStage.Instance.GetSceneActor(noFinishs[i].xPos, noFinishs[i].yPos);
                                if (actor != null)
                                {
                                    // damage packs two numbers: the quotient by 100000 becomes hp
                                    // and the remainder becomes value. For example, 200150 gives
                                    // hp 2 and value 150.
                                    int hp = noFinishs[i].damage / 100000;
                                    int value = noFinishs[i].damage % 100000;
                                    // Actors in the partner camp lose value hp. Any other actor
                                    // instead gets a buff node with hp as its third argument.
                                    if (actor.targetCamp == AttackTargetCamp.partner)
                                    {
                                        PerformNode performNode = actor.PerformHp(-value, Color.red, HurtText.MoveType.Middle, 35);
                                        _parallelNode.AddNode(performNode);
                                    }
                                    else
                                    {
                                        AddBuffNode buffNode = NodePool.GetNode<AddBuffNode>();
                                        buffNode.SetBuffInfo(actor, null, hp, 1);
                                        _parallelNode.AddNode(buffNode);
                                    }
                                }
                            }
                            break;
                        case FlameType.onceT:
                            {
                                hasFinish = true;
                                Actor actor = PlayerStage.Instance.GetSceneActor(noFinishs[i].xPos, noFinishs[i].yPos);
                                if (actor != null)
                                {
                                    int hp = noFinishs[i].damage / 100000;
                                    int value = noFinishs[i].damage % 100000;

                                    // Actors that are not mobs, and mobs whose configID equals
                                    // specID, take value damage. Other mobs get the buff node
                                    // instead.
                                    if (!(actor is Mob) || (actor as Mob).mobInfo.configID == noFinishs[i].specID)
                                    {
                                        PerformNode performNode = actor.PerformHp(-value, Color.red, HurtText.MoveType.Middle, 35);
                                        _parallelNode.AddNode(performNode);
                                    }
                                    else
                                    {
                                        AddBuffNode buffNode = NodePool.GetNode<AddBuffNode>();
                                        buffNode.SetBuffInfo(actor, null, hp, 1);
                                        _parallelNode.AddNode(buffNode);
                                    }
                                }
                            }
                            break;
                    }

                }
            }

            // After a once or onceT flame completes, every activated flamethrower whose hasFinish
            // is true is deactivated, including finished ones that were not restarted this round.
            if (hasFinish)
            {
                for (int i = 0; i < activates.Count; i++)
                {
                    if (activates[i].hasFinish)
                    {
                        activates[i].hasActivate = false;
                    }
                }
            }

            //焰火导致障碍变化 刷新下寻路信息
            PlayerStage.tileMapMng.BuildMapTileMap();
        }
    }

    //毒地
    PerformNode PrefromPoisonFloor()
    {
        // The parallel node is created lazily, so null is returned when no living actor stands on
        // any poison floor.
        if (sceneObjDic.ContainsKey(SceneObjType.PoisonFloor))
        {
            ParallelNode parallelNode = null;

            List<SceneObj> poisonFloors = sceneObjDic[SceneObjType.PoisonFloor];
            for (int i = 0; i < poisonFloors.Count; i++)
            {
                SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(poisonFloors[i].xPos, poisonFloors[i].yPos);
                if (sceneObj != null)
                {
                    Actor actor = sceneObj as Actor;
                    if (actor != null && !actor.tallyBook.isDeath)
                    {
                        PoisonFloor poisonFloor = poisonFloors[i] as PoisonFloor;
                        //毒地块上是怪物
                        if (actor.sceneObjType == SceneObjType.Mob)
                        {
                            // A mob on a poison floor gains poisonFloor.hp, added straight to
                            // tallyBook.curHp and shown in GameUtils.huixueColor. The floor then
                            // disappears.
                            HeadTextNode headTextNode = NodePool.GetNode<HeadTextNode>();
                            headTextNode.SetHurtValue(actor, poisonFloor.hp, GameUtils.huixueColor);
                            actor.tallyBook.curHp += poisonFloor.hp;
                            if (parallelNode == null)
                            {
                                parallelNode = NodePool.GetNode<ParallelNode>();
                            }
                            parallelNode.AddNode(headTextNode);
                            poisonFloor.Disappear();//消失
                        }
                        //毒地块上是玩家
                        else if (actor.sceneObjType == SceneObjType.Player || actor.sceneObjType == SceneObjType.Slave)
                        {
                            // Player and Slave lose poisonFloor.hp minus their PoisonDefense, but
                            // never less than 1. hp 5 with defense 8 still costs 1, while hp 9
                            // with defense 3 costs 6. The floor then disappears.
                            int hp = Mathf.Max(1, poisonFloor.hp - actor.GetProperty(PropertyType.PoisonDefense));
                            PerformNode performNode = actor.PerformHp(-hp, GameUtils.poisonDamageColor);
                            if (parallelNode == null)
                            {
                                parallelNode = NodePool.GetNode<ParallelNode>();
                            }
                            parallelNode.AddNode(performNode);
                            poisonFloor.Disappear();//消失

                            // jiaoHuaZhongDu is incremented only for the Player, on a DungeonStage
                            // at floor 4, when GameUtils.IsTrian is false.
                            if(Stage.GetCurStageType() == StageType.DungeonStage && actor.sceneObjType == SceneObjType.Player && 4 == PlayerStage.Instance.GetFloor() && !GameUtils.IsTrian())
                            {
                                PlayerInfo.instance.jiaoHuaZhongDu++;
                            }
                        }
                    }
                }
            }

            return parallelNode;
        }
        return null;
    }


    //怪物行动
    PerformNode PerformMobNode()
    {
        // result is a sequence of at most two groups, each created when first needed.
        // moveActorNode plays behaviours that changed the target's position one after another, and
        // attackActorNode plays the rest together. Whichever group is created first plays first.
        SequenceNode result = null;
        SequenceNode moveActorNode = null;
        ParallelNode attackActorNode = null;

        if (sceneObjDic.ContainsKey(SceneObjType.Mob))
        {
            List<SceneObj> sceneObjs = sceneObjDic[SceneObjType.Mob];
            // Sorts the stored Mob list in place by Manhattan distance to the player, nearest
            // first. On a tie, mobs with JiTuiImpact come first, so a mob 2 cells away acts before
            // one 3 cells away.
            sceneObjs.Sort((SceneObj a, SceneObj b) =>
            {
                int aDis = Mathf.Abs(a.xPos - player.xPos) + Mathf.Abs(a.yPos - player.yPos);
                int bDis = Mathf.Abs(b.xPos - player.xPos) + Mathf.Abs(b.yPos - player.yPos);
                if (aDis != bDis)
                {
                    return aDis.CompareTo(bDis);
                }

                Mob aMob = a as Mob;
                Mob bMob = b as Mob;

                int aType = aMob.GetAbilityImpact<JiTuiImpact>() != null ? 0 : 1;
                int bType = bMob.GetAbilityImpact<JiTuiImpact>() != null ? 0 : 1;

                return aType.CompareTo(bType);
            });

            for (int i = 0; i < sceneObjs.Count; i++)
            {
                Actor mob = sceneObjs[i] as Actor;
                // Each mob targets whichever of player and slave is nearer to it.
                Actor targetActor = GetRecentlyActor(mob.xPos, mob.yPos);
                if (targetActor != null)
                {
                    // The target's tallyBook position is saved before ExecuteBehavior. A different
                    // position afterwards marks the behaviour as one that moved the target, which
                    // sends it to the sequential group.
                    int lastPosX = targetActor.tallyBook.curXpos;
                    int lastPosY = targetActor.tallyBook.curYpos;
                    PerformNode behaviorNode = mob.ExecuteBehavior(targetActor);
                    if (behaviorNode != null)
                    {
                        if (lastPosX != targetActor.tallyBook.curXpos || lastPosY != targetActor.tallyBook.curYpos)
                        {
                            if (moveActorNode == null)
                            {
                                moveActorNode = NodePool.GetNode<SequenceNode>();
                                if (result == null)
                                {
                                    result = NodePool.GetNode<SequenceNode>();
                                }
                                result.AddNode(moveActorNode);
                            }
                            moveActorNode.AddNode(behaviorNode);
                        }
                        else
                        {
                            if (attackActorNode == null)
                            {
                                attackActorNode = NodePool.GetNode<ParallelNode>();
                                if (result == null)
                                {
                                    result = NodePool.GetNode<SequenceNode>();
                                }
                                result.AddNode(attackActorNode);
                            }
                            attackActorNode.AddNode(behaviorNode);
                        }
                    }
                }
            }

            // After every mob has acted, RestoreWalkable runs on each mob in the list.
            for (int i = 0; i < sceneObjs.Count; i++)
            {
                (sceneObjs[i] as Actor).tallyBook.RestoreWalkable();
            }
        }
        return result;
    }

    //怪物寻找最近的Actor
    Actor GetRecentlyActor(int _x, int _y)
    {
        // With no slave on the stage, the player is always the target.
        if(PlayerStage.Instance.slave == null)
        {
            return player;
        }

        Slave slave = PlayerStage.Instance.slave;
        //求X Y 绝对距离
        int playerDistance = Mathf.Abs(player.xPos - _x) + Mathf.Abs(player.yPos - _y);

        // Both distances are Manhattan distances. A mob at (3,3) with the player at (0,3) gives 3,
        // and the slave at (3,5) gives 2, so the slave is chosen.
        int slaveDistance = Mathf.Abs(slave.xPos - _x) + Mathf.Abs(slave.yPos - _y);

        if (playerDistance < slaveDistance)
        {
            return player;
        }
        else if (playerDistance > slaveDistance)
        {
            return slave;
        }
        else
        {
            // On equal distances, Random.Range(0, 2) yields 0 or 1, so player and slave are picked
            // with equal chance.
            if (Random.Range(0, 2) == 0)
            {
                return player;
            }
            else
            {
                return slave;
            }
        }
    }


    /// <summary>
    /// Holds the summon points activated by PrefromSummon. ExitRound walks this list to clear their
    /// obstacle marks, and the list lives as long as this round object.
    /// </summary>
    List<Summon> mListCurSummon = new List<Summon>();
}
