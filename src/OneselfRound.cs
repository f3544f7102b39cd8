/*
 * Runs the player's turn on a grid stage. EnterRound applies start-of-turn effects and either
 * queues a forced outcome (death, stun, confusion) or sets mbWaitInsrruct, after which RunRound,
 * polled every frame, issues auto-combat or locked-target actions. Each action path (move,
 * interact, use item) builds a tree of pooled perform nodes in which the player and slave act,
 * adds an ExitRoundNode bound to this round, and hands the tree to thingNode. mCurInstruct holds a
 * multi-turn order that ExecuteInstruct advances by one grid step or one interaction per call.
 * CanExecute gates every action on thingNode having finished and the player being alive and able
 * to move.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneselfRound : RoundBase
{
	// 自动战斗
	public bool autoCombat = false;
	// 是否等待下一条指令
	protected bool mbWaitInsrruct = false;
	// 自动战斗找到的传送门
	private SceneObj mTargtPortal;
	// 锁定的目标
	private Actor mFixTarget;
	// 锁定目标剩余次数
	private int mFixCount;
	// 当前指令
	private Instruct mCurInstruct;

	/// <summary>
	/// 玩家回合开始
	/// </summary>
	public override void EnterRound()
	{
		base.EnterRound();

		// 回合检测
		if (null != roundCheck && !roundCheck.Check()) return;

		// 解除负面状态
		if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.removeDebuff, SpecPropertyParamType.probability))
		{
			// Random.Range with int bounds excludes the upper bound, so the roll falls in 0 to one
			// less than NumberConst.TENTHOUSAND and is compared against the removeDebuff
			// probability parameter on that scale.
			player.RemoveDebuff();
			// The tally is refreshed after removal so it shows whether any immobility is left.
			player.tallyBook.isImmobility = player.immobility > 0;
		}

		// 阶段中召唤跟班
		if (PlayerStage.Instance.slave == null && PlayerStage.Instance.stageType != StageType.ChallengeStage)
		{
			// Only the first battle slave with hp above 0 is summoned; with hp values [0, 5, 3]
			// the second one is created.
			var plist = PlayerInfo.instance.GetBattleSlaves();
			for (int i = 0; i < plist.Count; i++)
			{
				if (plist[i].hp > 0)
				{
					PlayerStage.Instance.CreateSlave(plist[i]);
					break;
				}
			}
		}

		// The player's and the slave's enter-round performances run in parallel as the first step
		// of the turn's sequence.
		var node = NodePool.GetNode<SequenceNode>();

		ParallelNode parallel = NodePool.GetNode<ParallelNode>();
		parallel.AddNode(player.PerformEnterRound());

		Slave slave = PlayerStage.Instance.slave;
		if (null != slave) parallel.AddNode(slave.PerformEnterRound());

		node.AddNode(parallel);

		// 已死亡
		if (player.tallyBook.isDeath)
		{
			// A dead player gets no input; the turn closes right after the enter-round
			// performances.
			ExitRoundNode exitRound = NodePool.GetNode<ExitRoundNode>();
			exitRound.SetRound(this);
			node.AddNode(exitRound);

			thingNode.ExecuteNode(node);
		}
		// 眩晕或混乱
		else if (player.immobility > 0 || player.isHunLuan)
		{
			// Receives the actor the slave chose; this branch ignores it.
			Actor slaveAction;

			// 混乱时执行普通AI
			if (player.immobility <= 0)
			{
				PerformNode aiNode = player.PerformCommonAI();
				node.AddNode(aiNode);
			}

			// 召唤兽动作
			if (null != slave)
			{
				PerformNode slaveNode = slave.SlaveBehavior(out slaveAction);
				node.AddNode(slaveNode);
			}

			ExitRoundNode exitRound = NodePool.GetNode<ExitRoundNode>();
			exitRound.SetRound(this);
			node.AddNode(exitRound);

			thingNode.ExecuteNode(node);
		}
		else
		{
			// Only a normal turn waits for orders; once the enter-round node finishes, CanExecute
			// becomes true and RunRound can act.
			thingNode.ExecuteNode(node, true);

			mbWaitInsrruct = true;
		}
	}

	// 进入回合结束
	public override void EnterRoundEnd()
	{
		// With a puppeter set, the turn is spent on the ChaoFeng performance and closes itself;
		// without one, the round goes back to waiting and resumes any pending instruction.
		if(player.puppeter != null)
		{
			SequenceNode node = NodePool.GetNode<SequenceNode>();

			ParallelNode parallel = NodePool.GetNode<ParallelNode>();
			Actor puppetActor = player.puppeter.actor;
			parallel.AddNode(player.PerformChaoFengNode());

			//  召唤兽动作
			if (null != PlayerStage.Instance.slave)
			{
				Actor slaveAction;
				PerformNode slaveNode = PlayerStage.Instance.slave.SlaveBehavior(out slaveAction);
				if (null != slaveNode)
				{
					// When the slave targets the puppet actor, the slave's node runs after the
					// player's; otherwise both run in parallel.
					if (slaveAction != puppetActor)
					{
						parallel.AddNode(slaveNode);
						node.AddNode(parallel);
					}
					else
					{
						node.AddNode(parallel);
						node.AddNode(slaveNode);
					}
				}
				else
				{
					node.AddNode(parallel);
				}

			}
			else
			{
				node.AddNode(parallel);
			}

			ExitRoundNode exitRound = NodePool.GetNode<ExitRoundNode>();
			exitRound.SetRound(this);
			node.AddNode(exitRound);

			thingNode.ExecuteNode(node);
		}
		else
		{
			// ExecuteInstruct returns at once if no instruction is pending, which leaves the round
			// waiting for input.
			mbWaitInsrruct = true;
			ExecuteInstruct();
		}
	}

	// 每帧执行回合
	public override void RunRound () 
	{
		base.RunRound();

		// Auto combat takes priority over a locked target, and neither acts until CanExecute
		// holds.
		if (mbWaitInsrruct)
		{
			if (CanExecute())
			{
				if(autoCombat)
				{
					OnAotoCombat();
				}
				else if(PlayerInfo.instance.isFixTarget && mFixTarget != null)
				{
					// The count is decremented before attacking, so a lock set to 100 by a manual
					// attack drives at most 99 further turns before isFixTarget is cleared.
					mFixCount--;

					if(mFixCount <= 0)
					{
						PlayerInfo.instance.isFixTarget = false;
					}
					else
					{
						OnFixTarget();
					}
				}

			}
		}
	}

    /// <summary>
    /// Reusable buffer of reachable, living mobs paired with their path lengths, rebuilt on each
    /// auto-combat call.
    /// </summary>
    List<KeyValuePair<Mob, int>> mListMob = new List<KeyValuePair<Mob, int>>();
    protected void OnAotoCombat()
    {
        mListMob.Clear();
		mTargtPortal = null;

		Player player = PlayerStage.Instance.player;
        // Only Mob and Portal objects reach the callback; the last portal seen is kept, and each
        // mob that is alive and has a path is recorded with path.Count.
        PlayerStage.Instance.GetSceneObjs(delegate (SceneObj obj)
        {
            if(obj.sceneObjType == SceneObjType.Portal)
            {
                mTargtPortal = obj;
                return;
            }

            Mob mob = obj as Mob;
            if(mob.isDie == false && mob.tallyBook.isDeath == false)
            {
                var path = PlayerStage.Instance.StartPath(player, mob);

                if (null != path )
                {
                    mListMob.Add(new KeyValuePair<Mob, int>(mob, path.Count));
                }
            }


        }, 
        SceneObjType.Mob,  //怪物
        SceneObjType.Portal    //传送阵
        );

        SceneObj curSceneObj = null;
        int pathLength = 0;
        // Picks the first mob with the strictly shortest path; with lengths [5, 3, 3] the second
        // entry wins because ties are skipped by the <= test.
        for(int i = 0; i < mListMob.Count; i++)
        {
            if(curSceneObj != null && pathLength <= mListMob[i].Value)
            {
                continue;
            }

            curSceneObj = mListMob[i].Key;

            pathLength = mListMob[i].Value;
        }

        // The portal is targeted only when no mob is reachable.
        if (curSceneObj == null)
        {
            curSceneObj = mTargtPortal;
        }

        if (curSceneObj != null)
        {
			if (curSceneObj.sceneObjType == SceneObjType.Portal)
			{
				// While aoCombatCount is above 0 and gold exceeds trainGold, each call spends
				// trainGold and one count and issues no instruction; once the count reaches 0, or
				// gold falls short (which shows a notice), the portal becomes the target.
				if (PlayerInfo.instance.aoCombatCount > 0)
				{
					if (PlayerInfo.instance.gold > StoryManager.GetInst().trainGold)
					{
						PlayerInfo.instance.gold -= StoryManager.GetInst().trainGold;
						PlayerInfo.instance.aoCombatCount--;
						return;
					}
					else
					{
                        GameNotice.ShowNotcie(8);
					}
				}
			}

            // ExecuteInstruct then either interacts, if the target is adjacent, or takes one step
            // toward it.
            mCurInstruct = new Instruct();
            mCurInstruct.curSceneObj = curSceneObj;
            mCurInstruct.type = InstructType.Interaction;

            ExecuteInstruct();
        }
    }

	// 目标锁定的点击
	protected void	OnFixTarget()
	{
		// A lost or unattackable target drops the lock; otherwise _aoto is true, so AttackActor
		// keeps the remaining count instead of resetting it.
		if (mFixTarget != null && CombatUtils.CanAttack(PlayerStage.Instance.player, mFixTarget))
		{
			mCurInstruct = new Instruct();
			mCurInstruct.curSceneObj = mFixTarget;
			mCurInstruct.type = InstructType.Interaction;
			ExecuteInstruct(true);
		}
		else
		{
			mFixTarget = null;
		}

	}


	/// <summary>
	/// 玩家回合退出
	/// </summary>
	public override ParallelNode ExitRound()
	{
		// Clearing the flag first keeps RunRound from issuing more actions while the turn closes.
		mbWaitInsrruct = false;

		ParallelNode parallel = base.ExitRound();
		parallel.AddNode(player.PerformExitRound());

		Slave slave = PlayerStage.Instance.slave;
		if (null != slave) parallel.AddNode(slave.PerformExitRound());

		return parallel;
	}

	/// <summary>
	/// 设置指令
	/// </summary>
	/// <param name="_instruct"></param>
	public void SetInstruct(Instruct _instruct, bool _curRound)
	{
		// The instruction is stored even when it cannot run now, and a null argument clears it; a
		// stored one is later resumed by EnterRoundEnd.
		mCurInstruct = _instruct;

		if (_instruct != null && CanExecute() && _curRound) ExecuteInstruct();
	}


	/// <summary>
	/// 玩家移动
	/// </summary>
	/// <param name="_dir"></param>
	public void Move(MoveDirection _dir)
	{
		// A manual move cancels any pending multi-turn instruction.
		if (mCurInstruct != null) mCurInstruct = null;

		if (CanExecute())
		{
			//迷乱
			MiLuanImpact miluan = player.GetBuffImpact<MiLuanImpact>();
			// Under MiLuan the chosen direction is reversed.
			if (miluan != null && miluan.IsMiLuan())
			{
				_dir = Utils.GetOppositeDir(_dir);
			}

			List<SceneObj> objs = null;
			// A walkable front cell is entered; otherwise each object in it is tried in order
			// until one interaction succeeds.
			if (FrontSceneObj(player, _dir, out var xPos, out var yPos, out objs))
			{
				MovePos(xPos, yPos);
			}
			else if (objs != null && objs.Count > 0)
            {
				for (int i = 0; i < objs.Count; i++)
                {
                    // 沉默状态下 禁止接触敌人
                    if (objs[i].sceneObjType == SceneObjType.Mob && player.isChenMo)
                    {
                        GameNotice.ShowNotcie(234);
                        return;
                    }

                    //  是否可以互动
                    if (InteractionSceneObj(objs[i]))
                    {
                        return;
                    }
                }
            }

		}
	}

	// 攻击指定
	public bool InteractionSceneObj(SceneObj _sceneObj, bool _aoto = false)
	{
		// The lock is cleared first, and AttackActor sets it again only when a Mob is attacked
		// while fixing is on.
		mFixTarget = null;
		PerformNode node = null;
		switch (_sceneObj.sceneObjType)
		{
			// 玩家遇到障碍物
			case SceneObjType.Breaker:
				node = BreakObj(_sceneObj as Breaker);
				break;
			// 玩家遇到宝箱
			case SceneObjType.Treasure:
				node = OpenTreasure(_sceneObj as Treasure);
				break;
			// 传送门
			case SceneObjType.Portal:
				node = Portal(_sceneObj as Portal);
				break;
			// Buff
			case SceneObjType.Buff:
				node = Buff(_sceneObj as Buff);
				break;
			// 净化Buff塔
			case SceneObjType.ClearBuffTower:
				node = ClearBuffTower(_sceneObj as ClearBuffTower);
				break;
			// 魔力井
			case SceneObjType.MPWell:
				node = MPWell(_sceneObj as MPWell);
				break;
			case SceneObjType.Mob:
				node = AttackActor(_sceneObj as Actor, _aoto);
				break;
            //  玩家遇到NPC
            case SceneObjType.NPC:
                node = DialogToNPC(_sceneObj as NPC);
                break;
            // 玩家遇到出口
            case SceneObjType.Exit:
                node = ToExit(_sceneObj as Exit);
                break;
            case SceneObjType.Turret:
			case SceneObjType.Sling:
                // Turrets and slings can be touched only when intParam4 is above 0; otherwise node
                // stays null and false is returned.
                if (_sceneObj.sceneObjDynamic.intParam4 > 0)     // 可引爆
                {
                    node = ToExplodeObj(_sceneObj as Actor);
                }
                break;
		}

		if (null != node)
		{
			SequenceNode allNode = NodePool.GetNode<SequenceNode>();

			Actor actor = null;
			PerformNode pnode = null;
			var slave = PlayerStage.Instance.slave;
			if (slave != null)
			{
                pnode = slave.SlaveBehavior(out actor);
            }

            // If the slave targets the same object, its node runs after the player's; otherwise
            // both run in parallel.
            if (_sceneObj != actor)
            {
                ParallelNode pnode2 = NodePool.GetNode<ParallelNode>();
                pnode2.AddNode(node);
                pnode2.AddNode(pnode);

                allNode.AddNode(pnode2);
            }
            else
            {
                allNode.AddNode(node);
                allNode.AddNode(pnode);
            }

			ExitRoundNode exitRound = NodePool.GetNode<ExitRoundNode>();
			exitRound.SetRound(this);
			allNode.AddNode(exitRound);

			thingNode.ExecuteNode(allNode);

			// A false result, such as an opened treasure or a used buff, lets Move try the cell's
			// next object.
			return true;
		}

		return false;
	}

	// 移动到该点
	public void MovePos(int _xPos, int _yPos)
	{
		SequenceNode allNode = NodePool.GetNode<SequenceNode>();
		PerformNode node = MoveTo(_xPos, _yPos);
		// When MoveTo yields no node, nothing is queued and the round keeps waiting.
		if (null != node)
		{
			ParallelNode parallel = NodePool.GetNode<ParallelNode>();

			parallel.AddNode(node);

			if (null != PlayerStage.Instance.slave)
			{
				SceneObj slaveObj = PlayerStage.Instance.GetSceneObj(_xPos, _yPos, 3, SceneObjType.Slave);
				// If the slave stands on the target cell, it is sent to the player's current cell,
				// since player.xPos and yPos are read before the move runs, and the two swap
				// places.
				if (slaveObj != null && slaveObj.sceneObjType == SceneObjType.Slave)
				{
					PerformNode slaveNode = PlayerStage.Instance.slave.PerformMoveTo(player.xPos, player.yPos);
					parallel.AddNode(slaveNode);
				}
				else
				{
					Actor slaveAction;
					PerformNode slaveNode = PlayerStage.Instance.slave.SlaveBehavior(out slaveAction);
					parallel.AddNode(slaveNode);
				}
			}

			allNode.AddNode(parallel);

			ExitRoundNode exitRound = NodePool.GetNode<ExitRoundNode>();
			exitRound.SetRound(this);
			allNode.AddNode(exitRound);

			thingNode.ExecuteNode(allNode);
		}
	}

	// 执行指令
	public void ExecuteInstruct(bool _aoto = false)
	{
		if (mCurInstruct == null) return;

		switch (mCurInstruct.type)
		{
			case InstructType.Move:
				{
					// Reaching the destination clears the instruction; otherwise it stays set, so
					// each later turn takes one more step.
					if (player.xPos == mCurInstruct.xPos && player.yPos == mCurInstruct.yPos)
					{
						mCurInstruct = null;
						return;
					}
					List<XyNode> path = PlayerStage.Instance.StartPath(player, mCurInstruct.xPos, mCurInstruct.yPos, false);
					// path[0] is treated as the current cell and path[1] as the next step, so a
					// path shorter than two gives no move.
					if (path == null || path.Count <= 1) 
					{
						mCurInstruct = null;
						return;
					}
					MovePos(path[1].x, path[1].y);
				}
				break;

			// 互动
			case InstructType.Interaction:
				{
					if (mCurInstruct.curSceneObj.sceneObjType == SceneObjType.Mob)
					{
						// A Mob target is dropped when the Mob found at its recorded cell is no
						// longer that same object.
						if (PlayerStage.Instance.GetSceneObj(mCurInstruct.curSceneObj.xPos, mCurInstruct.curSceneObj.yPos, 3, SceneObjType.Mob) != mCurInstruct.curSceneObj)
						{
							mCurInstruct = null;
							return;
						}
					}

					int xdis = Mathf.Abs(player.xPos - mCurInstruct.curSceneObj.xPos);
					int ydis = Mathf.Abs(player.yPos - mCurInstruct.curSceneObj.yPos);
					// A Manhattan distance of 1 means orthogonally adjacent: player (2,3) and
					// target (3,3) give 1+0, while diagonal (3,4) gives 2 and is pathed to
					// instead.
					if (xdis + ydis == 1)
					{
						SceneObj obj = mCurInstruct.curSceneObj;
						// Cleared before interacting so the interaction cannot run twice; reaching
						// a portal also ends auto combat.
						mCurInstruct = null;
                        if(obj.sceneObjType == SceneObjType.Portal)
                        {
                            autoCombat = false;
                        }
						InteractionSceneObj(obj, _aoto);
						return;
					}

					// A non-null path of length 1 or less leaves the instruction set and does
					// nothing on this call.
					List<XyNode> path = PlayerStage.Instance.StartPath(player, mCurInstruct.curSceneObj);
					if (null == path)
					{
						mCurInstruct = null;
						return;
					}
					else if (path.Count > 1)
					{
						MovePos(path[1].x, path[1].y);
						return;
					}
				}
				break;
			// 使用道具
			case InstructType.Item:
				{
					ItemInfo info = mCurInstruct.itemInfo;
					mCurInstruct = null;
					// A failed use falls back to EnterRoundEnd, which either resumes waiting or
					// runs the puppeteer turn.
					if (!UseItem(info))
						EnterRoundEnd();
				}
				break;

		}
	}

	// 玩家使用道具
	public bool UseItem(ItemInfo _itemInfo, BuffImpact _impact = null)
	{
		if (CanExecute())
		{
			// Mp and bag stock are checked up front; the instant-use helpers deduct costMp and
			// remove the item only once they succeed.
			if (_itemInfo.costMp > PlayerInfo.instance.mp)
			{
				GameNotice.ShowNotcie(41);
				return false;
			}

			if (BagManager.GetInst().GetItemCount(_itemInfo.configId) == 0)
				return false;

			CompositeNode node = null;

			switch (_itemInfo.itemSubType)
			{
				// 吸血保命 费用类型：怒气
				case ItemSubType.Blood:
					// The instant-use items apply their effect inside the helper, so their
					// SequenceNode carries only the slave action and the exit.
					if (UseBlood(_itemInfo))
						node = NodePool.GetNode<SequenceNode>();
					break;
				// 时间暂停 费用类型：怒气
				case ItemSubType.TimeStop:
					if (UseTimeStop(_itemInfo))
						node = NodePool.GetNode<SequenceNode>();
					break;
				// 火把
				case ItemSubType.Torch:
					if (UseTorch(_itemInfo))
						node = NodePool.GetNode<SequenceNode>();
					break;
				// 获取buff道具
				case ItemSubType.BuffItem:
					if (EatBuff(_itemInfo, _impact))
						node = NodePool.GetNode<SequenceNode>();
					break;
				// 罗盘
				case ItemSubType.Compass:
					if (UseCompass(_itemInfo))
						node = NodePool.GetNode<SequenceNode>();
					break;
				// 传送道具 费用类型：怒气
				case ItemSubType.RandomTransfer:
					if (Stage.GetCurStageType() == StageType.ChallengeStage)
					{
						GameNotice.ShowNotcie(107);
					}
					else
					{
						node = NodePool.GetNode<SequenceNode>();
						PerformNode parall = UsePortal(_itemInfo);
						node.AddNode(parall);
					}
					break;
				// 放地块 费用类型：血
				case ItemSubType.Floor:
					// The placement items only set up a node with the item info; this class
					// neither removes the item nor deducts mp for them.
					node = NodePool.GetNode<AndSequenceNode>();
					PerformNode tile = PaveTile(_itemInfo);
					node.AddNode(tile);
					break;
				// 铲子 费用类型：血
				case ItemSubType.Shovel:
					if (Stage.GetCurStageType() == StageType.SecretAreaStage)
					{
						GameNotice.ShowNotcie(105);
					}
					else
					{
						node = NodePool.GetNode<AndSequenceNode>();
						PerformNode knock = KnockTile(_itemInfo);
						node.AddNode(knock);
					}
					break;
				// 定时炸弹 费用类型：血
				case ItemSubType.Bomb:
					node = NodePool.GetNode<AndSequenceNode>();
					PerformNode bomb = PaveBomb(_itemInfo);
					node.AddNode(bomb);
					break;
				// 狩猎陷阱
				case ItemSubType.slaveTrap:
					if (PlayerInfo.instance.slaveCount >= PlayerInfo.instance.GetMaxSlaveCount())
					{
						GameNotice.ShowNotcie(173); //跟班数量已满
					}
					else
					{
						node = NodePool.GetNode<AndSequenceNode>();
						PerformNode hunting = PaveHunting(_itemInfo);
						node.AddNode(hunting);
					}
					break;
				// 塔台、投线台
				case ItemSubType.Turret:
				case ItemSubType.Sling:
					if (Stage.GetCurStageType() == StageType.ChallengeStage)
					{
						GameNotice.ShowNotcie(107);
					}
					else
					{
						node = NodePool.GetNode<AndSequenceNode>();
						PerformNode turret = PaveTurret(_itemInfo);
						node.AddNode(turret);
					}
					break;

			}

			if (node != null)
			{
				// 召唤兽动作
				if (_itemInfo.itemSubType != ItemSubType.RandomTransfer && null != PlayerStage.Instance.slave)
				{
					Actor slaveAction;
					PerformNode slaveNode = PlayerStage.Instance.slave.SlaveBehavior(out slaveAction);

					node.AddNode(slaveNode);
				}

				ExitRoundNode exitRound = NodePool.GetNode<ExitRoundNode>();
				node.AddNode(exitRound);
				exitRound.SetRound(this);

                thingNode.ExecuteNode(node);
				return true;
			}
		}

		return false;
	}

	// 能否行动
	protected bool CanExecute()
	{
		// All four conditions must hold: thingNode finished, a player present, the player alive,
		// and immobility exactly 0.
		return thingNode.CompleteThing() && player != null && !player.isDie && player.immobility == 0;
	}

	// 得到玩家面前的东西
	public bool FrontSceneObj(Player _player, MoveDirection _moveDirection, out int _xPos, out int _yPos, out  List<SceneObj> _sceneObj)
	{
		// Returns whether the next cell is walkable; the out list holds the objects there for Move
		// to interact with.
		Utils.GetNextPoint(_moveDirection, _player.xPos, _player.yPos, out _xPos, out _yPos);

		_sceneObj = PlayerStage.Instance.GetSceneObjs(_xPos, _yPos, 3);

		if (_sceneObj == null || _sceneObj.Count == 0)
		{
			// When layer 3 is empty, a portal on layer 1 is wrapped in a new list so it can still
			// be interacted with.
			SceneObj portal = PlayerStage.Instance.GetSceneObj(_xPos, _yPos, 1);

			if(portal != null && portal.sceneObjType == SceneObjType.Portal)
            {
                _sceneObj = new List<SceneObj>();
                _sceneObj.Add(portal);
            }
        }
        else
        {
            int slave_ind = -1;
 			int portal_ind = -1;
            for (int i = 0; i < _sceneObj.Count; i++)
            {
                if (_sceneObj[i].sceneObjType == SceneObjType.Slave)
                {
                    slave_ind = i;
                }
                else if (_sceneObj[i].sceneObjType == SceneObjType.Portal)
                {
                    portal_ind = i;
                }
            }

            // A slave alone counts as walkable, which lets MovePos swap with it; with a portal
            // also present, the slave is removed so the portal is interacted with.
            if (slave_ind != -1 && portal_ind == -1)
            {
                return true;
            }
			if(portal_ind != -1 && slave_ind != -1)
			{
				_sceneObj.RemoveAt(slave_ind);
			}
        }

		return PlayerStage.Instance.GetWalkable(_xPos, _yPos, _player);
	}

	// 移动到那个点的动作
	private PerformNode	MoveTo(int _x, int _y)
	{
		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, SceneObjType.None);
		return player.PerformMoveTo(_x, _y);
	}

	// 攻击actor的动作
	private PerformNode AttackActor(Actor _hurter, bool _aoto)
	{
		PerformNode node = player.PerformAttackNode(_hurter);

		if (PlayerInfo.instance.isFixTarget)
		{
			if (!_aoto)
			{
				// A manual attack resets the lock count to 100; an automatic one keeps the running
				// count.
				mFixCount = 100;
			}
			mFixTarget = _hurter;
		}

		return node;
	}

	private PerformNode	BreakObj(Breaker _breaker)
	{
		if (_breaker != null && !_breaker.isBreak)
		{
			EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, _breaker.sceneObjType);
			ParallelNode paralleNode = NodePool.GetNode<ParallelNode>();

			BreakerNode breaker = NodePool.GetNode<BreakerNode>();
			breaker.SetBreaker(player, _breaker, thingNode);
			paralleNode.AddNode(breaker);

            // Sleeping mobs returned around the breaker are woken: the flag is cleared at once and
            // a wake node plays alongside the break.
            PlayerStage.Instance.GetSceneObjByRange(_breaker.xPos, _breaker.yPos, 3, 1, SceneObjType.Mob, (obj) =>
            {
                Mob mob = obj as Mob;
                if(mob != null)
                {
                    if(mob.tallyBook.sleep)
                    {
                        mob.tallyBook.sleep = false;
                        var wake = NodePool.GetNode<ActorSleepNode>();
                        wake.SetSleep(mob, true);
						paralleNode.AddNode(wake);
                    }
                }
			});


			return paralleNode;
		}

		return null;
	}

	private PerformNode OpenTreasure(Treasure _treasure)
	{
		if (_treasure != null && !_treasure.isOpen)
		{
			EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, _treasure.sceneObjType);
			OpenTreasureNode node = NodePool.GetNode<OpenTreasureNode>();
			node.SetOpen(player, _treasure);
			return node;
		}
		return null;
	}

	private PerformNode	Portal(Portal _portal)
	{
		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, _portal.sceneObjType);
		PortalTransferNode node = NodePool.GetNode<PortalTransferNode>();
		node.StePortal(_portal);
		return node;
	}

	private PerformNode	Buff(Buff _buff)
	{
		// A used buff, a used well or a tower with no buff yields null, so the interaction fails
		// and the turn is not spent.
		if (_buff.use) return null;

		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, _buff.sceneObjType);
		EatBuffNode node = NodePool.GetNode<EatBuffNode>();
		node.SetBuffInfo(player, _buff);
		return node;
	}

	private PerformNode	ClearBuffTower(ClearBuffTower _tower)
	{
		if (!_tower.hasBuff) return null;

		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, _tower.sceneObjType);
		EatClearBuffTowerNode node = NodePool.GetNode<EatClearBuffTowerNode>();
		node.SetBuffInfo(player, _tower);
		return node;
	}

	private PerformNode MPWell(MPWell _mpWell)
	{
		if (_mpWell.use) return null;

		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, _mpWell.sceneObjType);
		EatWaterNode node = NodePool.GetNode<EatWaterNode>();
		node.SetWater(player, _mpWell);
		return node;
	}

	private PerformNode	DialogToNPC(NPC _npc)
	{
		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, _npc.sceneObjType);
		DialogToNPCNode  node = NodePool.GetNode<DialogToNPCNode>();
        node.SetNpc(player, _npc);
		return node;
	}

    private PerformNode ToExit(Exit _exit)
    {
		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, _exit.sceneObjType);
		return NodePool.GetNode<ExitNode>();
    }

	// 引爆定时炸弹
    private PerformNode ToExplodeObj(Actor _obj)
    {
		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, _obj.sceneObjType);
		SceneObjCloseNode node = NodePool.GetNode<SceneObjCloseNode>();
        node.SetSceneObj(_obj);

        return node;
    }

	// 使用吸血
	private bool UseBlood(ItemInfo _itemInfo)
	{
		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, SceneObjType.None);

		// The value from OnUseItem is the amount passed to player.UseBlood.
		int value = GameUtils.OnUseItem(_itemInfo);

		BagManager.GetInst().RemoveItemByConfigId(_itemInfo.configId);

		player.UseBlood(value);

		// 消耗怒气
		PlayerInfo.instance.mp -= _itemInfo.costMp;

		return true;
	}

	// 使用时间暂停
	private bool UseTimeStop(ItemInfo _itemInfo)
	{
		// Refused in challenge stages before anything is consumed.
		if (Stage.GetCurStageType() == StageType.ChallengeStage)
		{
			GameNotice.ShowNotcie(107);
			return false;
		}

		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, SceneObjType.None);

		GameUtils.OnUseItem(_itemInfo);

		BagManager.GetInst().RemoveItemByConfigId(_itemInfo.configId);

		// 消耗怒气
		PlayerInfo.instance.mp -= _itemInfo.costMp;

		return true;
	}

	// 使用火把
	private bool UseTorch(ItemInfo _itemInfo)
	{
		// Torches work only in secret-area stages.
		if (Stage.GetCurStageType() != StageType.SecretAreaStage)
		{
			GameNotice.ShowNotcie(102);
			return false;
		}

		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, SceneObjType.None);

		GameUtils.OnUseItem(_itemInfo);

		BagManager.GetInst().RemoveItemByConfigId(_itemInfo.configId);

		// 消耗怒气
		PlayerInfo.instance.mp -= _itemInfo.costMp;

		return true;
	}

	// 吃
	private bool EatBuff(ItemInfo _itemInfo, BuffImpact _impact)
	{
		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, SceneObjType.None);

		// Removing the given impact first can free a slot under buffItemCount.
		if (_impact != null)
		{
			PlayerStage.Instance.player.RemoveBuff(_impact);
		}

		// Below the limit, buffs of the same buffType are replaced and the item and mp are
		// consumed; above it or without data, true is still returned, so the turn ends with
		// nothing consumed.
		if (PlayerStage.Instance.player.GetItemBuffCount() < PlayerInfo.instance.buffItemCount)
		{
			BuffData bdata = LoaderManager.Instance.GetConfigData<BuffData>(_itemInfo.buffID);
			if (bdata != null)
			{
				List<BuffImpact> impacts = PlayerStage.Instance.player.buffImpact.FindAll((a) => { return a.buffInfo.buffType == bdata.buffType; });
				for (int i = 0; i < impacts.Count; i++)
				{
					PlayerStage.Instance.player.RemoveBuff(impacts[i]);
				}

				PlayerStage.Instance.player.AddBuff(null, _itemInfo.buffID, null, 1);

				BagManager.GetInst().RemoveItemByConfigId(_itemInfo.configId);

				// 消耗怒气
				PlayerInfo.instance.mp -= _itemInfo.costMp;
			}
		}
		return true;
	}

	// 使用罗盘
	private bool UseCompass(ItemInfo _itemInfo)
	{
		// Refused while compassCount is above 0, outside a secret-area stage, or when no recent
		// boss exists.
		if (PlayerInfo.instance.compassCount > 0)
		{
			GameNotice.ShowNotcie(141);
			return false;
		}

		SecretAreaStage sastage = Stage.GetStage<SecretAreaStage>();
		if (sastage != null)
		{
			if (sastage.GetRecentlyBoos() == null)
			{
				GameNotice.ShowNotcie(134);
				return false;
			}

			EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, SceneObjType.None);

			BagManager.GetInst().RemoveItemByConfigId(_itemInfo.configId);
			GameUtils.OnUseItem(_itemInfo);

			// 消耗怒气
			PlayerInfo.instance.mp -= _itemInfo.costMp;

			return true;
		}
		else
		{
			GameNotice.ShowNotcie(133);
		}

		return false;
	}

	// 使用传送蛋
	private PerformNode UsePortal(ItemInfo _itemInfo)
	{
		// The item and mp are consumed at once, and the node then moves both the player and the
		// slave.
		EventGenerator.FireEvent<SceneObjType>(GeneratorType.ExecuteBehavior, SceneObjType.None);

		BagManager.GetInst().RemoveItemByConfigId(_itemInfo.configId);
		// 消耗怒气
		PlayerInfo.instance.mp -= _itemInfo.costMp;

		AudioSourceManager.Instance.PlaySound("wallcrash4");


		RandomPortalNode portal = NodePool.GetNode<RandomPortalNode>();
		portal.SetPortalActor(PlayerStage.Instance.player, PlayerStage.Instance.slave);

		return portal;
	}

	private PerformNode PaveTile(ItemInfo _itemInfo)
	{
		PaveTileNode node = NodePool.GetNode<PaveTileNode>();
		node.SetItemInfo(_itemInfo);
		return node;
	}

	private PerformNode KnockTile(ItemInfo _itemInfo)
	{
		KnockNode node = NodePool.GetNode<KnockNode>();
		node.SetItemInfo(_itemInfo);
		return node;
	}

	private PerformNode PaveBomb(ItemInfo _itemInfo)
	{
		PaveBombNode node = NodePool.GetNode<PaveBombNode>();
		node.SetItemInfo(_itemInfo);
		return node;
	}

	private PerformNode PaveTurret(ItemInfo _itemInfo)
	{
		PaveTurretNode node = NodePool.GetNode<PaveTurretNode>();
		node.SetItemInfo(_itemInfo);
		return node;
	}

	private PerformNode PaveHunting(ItemInfo _itemInfo)
	{
		// Trap placement fires its own event instead of ExecuteBehavior.
		EventGenerator.FireEvent(GeneratorType.PaveHunting);

		PaveHuntingNode node = NodePool.GetNode<PaveHuntingNode>();
		node.SetItemInfo(_itemInfo);
		return node;
	}
}
