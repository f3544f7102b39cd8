/*
 * RoundBase is the shared base for a side's turn. SetPlayer links the action node's end hook to
 * ChangeRound, so the turn flips once its queued actions finish. EnterRound rebuilds sceneObjDic
 * from objects near the player. The player's turn keeps only mobs, while the scene's turn keeps
 * mobs, hazards and other active objects, plus flamethrowers found by type. RunRound ticks the
 * action node, and ExitRound turns the stage's pending settlement actors into one parallel node.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> 关卡回合基础类 </summary>
public class RoundBase
{
    /// <summary> 结算抛出的动作序列节点 </summary>
    public ThingNode thingNode = new ThingNode();

    /// <summary>
    /// Both fields are null until SetPlayer is called, which Round.Start does before any round is
    /// entered.
    /// </summary>
    protected Player player;
    protected RoundCheck roundCheck;

    /// <summary> 回合类型 </summary>
    public RoundType roundType;

    /// <summary>
    /// 场景内的对象
    /// </summary>
    protected Dictionary<SceneObjType, List<SceneObj>> sceneObjDic=new Dictionary<SceneObjType, List<SceneObj>>();

    /// <summary>
    /// Search distance passed to GetSceneObjByRange around the player's position in both scans.
    /// </summary>
    private int range = 6;

    public void SetPlayer(Player _player, RoundCheck _roundCheck)
    {
        player = _player;
        roundCheck = _roundCheck;
        // When the node's queued actions end, ChangeRound flips the turn through the dungeon
        // stage.
        thingNode.endThing = ChangeRound;
        thingNode.startRoundEndTing = EnterRoundEnd;
    }

    /// <summary> 进入回合 </summary>
    public virtual void EnterRound()
    {
        // The map is cleared first so objects from the previous entry, which may have moved or
        // died, are not kept.
        sceneObjDic.Clear();
        if (roundType == RoundType.OneselfRound)
            PlayerRoundDataInit();
        else
            SceneRoundDataInit();
    }

    void PlayerRoundDataInit()
    {
        // The player's tally data is reset on every round entry, for either side.
        player.tallyBook.ResetActorData();

        PlayerStage.Instance.GetSceneObjByRange(player.xPos,
            player.yPos, range, (sceneObj) =>
            {
                // Mobs not yet initialized are skipped entirely: they are neither reset nor
                // listed.
                if (sceneObj.sceneObjType == SceneObjType.Mob && ! (sceneObj as Mob).isInit)
                {
                    return;
                }
                if (sceneObj.sceneObjType == SceneObjType.Mob
                || sceneObj.sceneObjType == SceneObjType.Sling
                || sceneObj.sceneObjType == SceneObjType.Turret
                || sceneObj.sceneObjType == SceneObjType.Slave)
                {
                    // These four types are cast to Actor and have their tally data bound and
                    // reset, even though the player round lists only mobs.
                    Actor actor = sceneObj as Actor;
                    actor.tallyBook.SetActor(actor);
                    actor.tallyBook.ResetActorData();

                }

                // On the player's turn, only mobs go into sceneObjDic, grouped under their type.
                if (sceneObj.sceneObjType == SceneObjType.Mob )
                {

                    List<SceneObj> tempList = null;
                    if (!sceneObjDic.TryGetValue(sceneObj.sceneObjType, out tempList))
                    {
                        tempList = new List<SceneObj>();
                        sceneObjDic[sceneObj.sceneObjType] = tempList;
                    }
                    tempList.Add(sceneObj);
                }
            });
    }

    void SceneRoundDataInit()
    {
        player.tallyBook.ResetActorData();

        PlayerStage.Instance.GetSceneObjByRange(player.xPos,
            player.yPos, range, (sceneObj) =>
            {
                if (sceneObj.sceneObjType == SceneObjType.Mob && !(sceneObj as Mob).isInit)
                {
                    return;
                }
                if (sceneObj.sceneObjType == SceneObjType.Mob 
                || sceneObj.sceneObjType == SceneObjType.Sling 
                || sceneObj.sceneObjType == SceneObjType.Turret 
                || sceneObj.sceneObjType == SceneObjType.Slave)
                {
                    Actor actor = sceneObj as Actor;
                    actor.tallyBook.SetActor(actor);
                    actor.tallyBook.ResetActorData();

                }

                // On the scene's turn, each of these types is grouped by type. Flamethrower is
                // absent here, so the separate pass below cannot duplicate one.
                if (sceneObj.sceneObjType == SceneObjType.Mob || sceneObj.sceneObjType == SceneObjType.Electricity || sceneObj.sceneObjType == SceneObjType.Trap
                || sceneObj.sceneObjType == SceneObjType.Bomb || sceneObj.sceneObjType == SceneObjType.Turret
                || sceneObj.sceneObjType == SceneObjType.Sling || sceneObj.sceneObjType == SceneObjType.Summon
                || sceneObj.sceneObjType==SceneObjType.PoisonFloor||sceneObj.sceneObjType == SceneObjType.Slave
                || sceneObj.sceneObjType == SceneObjType.Hunting)
                {

                    List<SceneObj> tempList=null;
                    if (!sceneObjDic.TryGetValue(sceneObj.sceneObjType, out tempList))
                    {
                        tempList = new List<SceneObj>();
                        sceneObjDic[sceneObj.sceneObjType] = tempList;
                    }
                    tempList.Add(sceneObj);
                }
                
            });
        //有的Flamethrower没有在地图上，所以单独获取一下
        PlayerStage.Instance.GetSceneObjs(SceneObjType.Flamethrower,(obj)=>{
            // Flamethrowers are fetched by type instead of by range, so one can be listed even
            // when it is not near the player.
            List<SceneObj> tempList=null;
            if (!sceneObjDic.TryGetValue(obj.sceneObjType, out tempList))
            {
                tempList = new List<SceneObj>();
                sceneObjDic[obj.sceneObjType] = tempList;
            }
            tempList.Add(obj);
        });
    }

    /// <summary> 退出回合 </summary>
    public virtual ParallelNode ExitRound()
    {
        // The parallel node comes from NodePool rather than being constructed.
        ParallelNode parallelNode = NodePool.GetNode<ParallelNode>();
        for (int i = 0; i < PlayerStage.tileMapMng.settlementActors.Count; i++)
        {
            // Actors whose settlement returns null add nothing to the node.
            var node= PlayerStage.tileMapMng.settlementActors[i].PerformSettlementRound();
            if (node != null)
            {
                parallelNode.AddNode(node);
            }
        }
        // The list is cleared so each pending actor settles once, and the next round starts with
        // no pending actors.
        PlayerStage.tileMapMng.settlementActors.Clear();

        return parallelNode;
    }

    /// <summary> 销毁 </summary>
    public virtual void Destroy()
    {
        if (thingNode != null)
        {
            thingNode.ResetData();
        }
    }

    /// <summary> 掉落回城 </summary>
    public void DropToScene(string _sceneName)
    {
        // A pooled drop node for this round's player is run through the same action node as other
        // round actions.
        PlayerDropNode playerDrop = NodePool.GetNode<PlayerDropNode>();
        playerDrop.SetActor(player);
        playerDrop.dropSceneName = _sceneName;
        thingNode.ExecuteNode(playerDrop, false);
    }

    public virtual void RunRound()
    {
        // Each frame tick advances the queued action sequence; when it ends, ChangeRound runs.
        thingNode.RunNode();
    }

    /// <summary> 回合变化 </summary>
    public virtual void ChangeRound()
    {
        // Outside a DungeonStage nothing happens. Otherwise the own round hands over to the
        // opposite round, and any other type hands back to the own round.
        DungeonStage curStage = Stage.GetStage<DungeonStage>();
        if (curStage != null)
        {
           if (roundType == RoundType.OneselfRound)
            {
                curStage.ChangeRound(RoundType.OppositeRound);
            }
           else
            {
                curStage.ChangeRound(RoundType.OneselfRound);
            }
        }
    }

    /// <summary> 回合进入前 </summary>
    public virtual void EnterRoundEnd()
    {

    }

    /// <summary>
    /// 回合攻击
    /// </summary>
    protected List<PerformNode> RoundAttack(List<RoundAttackData> _list)
    {
        // An empty input gives null rather than an empty list, so callers must handle null.
        if (_list.Count == 0) return null;

        List<PerformNode> performNodes = new List<PerformNode>();
        int maxAttackCount = 0;
        for (int i = 0; i < _list.Count; i++)
        {
            // Each entry stores its attacker's attack count. The largest is kept, e.g. counts 1, 3
            // and 2 give maxAttackCount 3.
            _list[i].acttackCount = _list[i].attacker.CalculationAttackCount();
            if (maxAttackCount < _list[i].acttackCount)
            {
                maxAttackCount = _list[i].acttackCount;
            }
        }

        for (int j = 0; j < maxAttackCount; j++)
        {
            int atkIndex = j;
            for (int i = 0; i < _list.Count; i++)
            {
                _ = _list[i].acttackCount;
            }
        }

        return performNodes;
    }
}
