//================================================================
/*  
	* Summary : 行为节点
 */
//================================================================

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


/// <summary>
/// 攻击节点
/// </summary>
public class AttackNode : PerformNode
{
    /// <summary>
    /// The actor that plays the attack. ResetData reads it before clearing it, so it must still be
    /// set when the node is reset.
    /// </summary>
    protected Actor attacker;
    protected Actor hurter;
    /// <summary>
    /// The facing used for the attack clip and for the stand clip that follows it, so the attacker
    /// ends in the pose it attacked in.
    /// </summary>
    protected MoveDirection moveDir;

    /// <summary>
    /// Child nodes that run together only after the hit has been triggered. AddNode takes it from
    /// NodePool on first use, so it stays null when nothing was added.
    /// </summary>
    protected ParallelNode paralleNode;

    /// <summary>
    /// Latest outcome of the child nodes. It stays Running until trigger is set, which keeps
    /// OnExcute returning Running while the hit has not landed.
    /// </summary>
    protected ActionResult result = ActionResult.Running;

    /// <summary>
    /// Marks that the hit has landed. It is set by the first animation callback, by the second if
    /// the first did not set it, or right away when the attacker has no canvas. Until then the
    /// child nodes do not run.
    /// </summary>
    protected bool trigger;
    /// <summary>
    /// Makes the animation start only once, because both OnEnter and every OnExcute call
    /// StartAttack.
    /// </summary>
    private bool playAttack;

    /// <summary>
    /// Playback speed for the attack clip. Both SetAttacker overloads overwrite it, defaulting to
    /// the same 1.5.
    /// </summary>
    protected float attackSpeed = 1.5f;
    /// <summary>
    /// Derives the facing from the hurter's grid cell. Its tallyBook cell is turned into a world
    /// point, the attacker's position is subtracted, and the result is mapped to a sprite
    /// direction. With a null hurter the attacker keeps its current facing, and the callbacks skip
    /// OnHurt.
    /// </summary>
    public void SetAttacker(Actor _attacker, Actor _hurter, float _speed = 1.5f)
    {
        attacker = _attacker;
        hurter = _hurter;

        if (hurter != null)
        {
            Vector3 hurtPos = Utils.CoordinationToPoint(_hurter.tallyBook.curXpos, _hurter.tallyBook.curYpos);
            moveDir = Utils.ToSpriteDirection(hurtPos - attacker.position);
        }
        else
        {
            moveDir = _attacker.moveDir;
        }
        attackSpeed = _speed;
       
    }

    /// <summary>
    /// 指定攻击的方向
    /// </summary>
    /// <param name="_attacker"></param>
    /// <param name="_moveDirection"></param>
    public void SetAttacker(Actor _attacker, MoveDirection _moveDirection, float _speed = 1.5f)
    {
        // This overload leaves hurter as it was, which is null after ResetData. With no hurter the
        // first callback returns before setting trigger, so the child nodes start only when the
        // second callback runs.
        attacker = _attacker;
        moveDir = _moveDirection;
        attackSpeed = _speed;
    }

    /// <summary>
    /// If the attacker is not initialised yet, starting is deferred. OnExcute returns Running and
    /// calls StartAttack on the first tick where isInit is true.
    /// </summary>
    protected override void OnEnter()
    {
        if(attacker.isInit)
        {
            StartAttack();
        }
       
    }

    private  void StartAttack()
    {
        if(!playAttack)
        {
            playAttack = true;
            OnStartAttack();
        }
    }

    /// <summary>
    /// OnExcute relies on this method to eventually set trigger and actionResult. An override that
    /// sets neither leaves the node running unless the attacker dies, has no canvas or is
    /// deactivated.
    /// </summary>
    protected virtual void OnStartAttack()
    {
        attacker.OnAttack();

        // The first callback delivers the hit. The second finishes the node, and it calls OnHurt
        // only if trigger is still false, so a hit already delivered by the first callback is not
        // repeated.
        attacker.PlayAnimation(moveDir, attacker.GetAttackAni(), attackSpeed,

        () =>
        {
            // Returns without setting trigger when either side is gone, leaving the second
            // callback to set it.
            if (attacker == null || hurter == null) {
                return;
            }
            trigger = true;

            if (hurter != null)
            {
                hurter.OnHurt();
            }
        },
        () =>
        {
            if (attacker != null)
            {
                if(!trigger)
                {
                    if (hurter != null)
                    {
                        hurter.OnHurt();
                    }
                    trigger = true;
                }
                // A dead attacker keeps its last frame instead of being switched back to the stand
                // clip.
                if (!attacker.isDie)
                {
                    attacker.PlayAnimation(moveDir, "stand", 1.0f,null, null);
                }
            }
            // OnExcute returns this value once the child nodes have finished. The attack therefore
            // completes only after both the clip has ended and the children are done.
            actionResult = ActionResult.Success;
        });
    }



    /// <summary>
    /// Each tick it waits for isInit, makes sure the attack has started, and runs the child nodes
    /// once the hit has landed. It then reports completion either through actionResult or early
    /// when the attacker is gone, dead or hidden.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        // Diagnostic output only. Pressing Q logs the node's state and changes nothing.
        if(UnityEngine.Input.GetKeyDown(KeyCode.Q))
        {
            if (attacker == null || attacker.actorInfo == null)
            {
                Debuger.Log(" " + trigger + " " + (paralleNode == null) +  " " + result);
            }
            else
            {
                Debuger.Log("attacker.isInit = " + attacker.isInit + " " + attacker.actorInfo.fullName + " " + trigger + " " + (paralleNode == null) + " " + result);
            }
        }

        // An attacker without a canvas is treated as already hit, so the child nodes run at once.
        if (attacker.canvas == null)
        {
            trigger = true;
        }

        if (!attacker.isInit)
        {
            return ActionResult.Running;
        }

        StartAttack();

        // Before the hit, result keeps its previous value, so the node stays Running.
        if (trigger)
        {
            if (paralleNode != null)
            {
                result = paralleNode.RunNode();
            }
            else
            {
                // With the hit landed and no children, Failure just means nothing is left to run.
                // It is handled the same as Success below.
                result = ActionResult.Failure;
            }
        }

        // When the children are done, the node normally waits for the clip end through
        // actionResult. If the attacker has gone, lost its canvas, died or been deactivated, it
        // completes with Success instead, since the clip end may never be reported.
        if (result == ActionResult.Success || result == ActionResult.Failure)
        {
            if(attacker == null)
            {
                return ActionResult.Success;
            }

            if(attacker.actorCanvas == null)
            {
                return ActionResult.Success;
            }

            if (attacker.isDie || !attacker.actorCanvas.gameObject.activeSelf)
            {
                return ActionResult.Success;
            }
            return actionResult;
        }

        return ActionResult.Running;
    }

    /// <summary>
    /// Nodes added here run together only after the hit lands. Repeated calls append to the same
    /// pooled ParallelNode.
    /// </summary>
    public void AddNode(PerformNode _node)
    {
        if (paralleNode == null)
            paralleNode = NodePool.GetNode<ParallelNode>();
        paralleNode.AddNode(_node);
    }

    /// <summary>
    /// Returns a living attacker to the stand clip, resets and drops the child ParallelNode, and
    /// clears trigger, playAttack and result so the pooled node starts fresh on reuse.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();

        if (!attacker.isDie)
        {
            attacker.PlayAnimation(moveDir, "stand", 1.0f, null, null);
        }

        attacker = null;

        hurter = null;
        if (paralleNode != null)
        {
            paralleNode.ResetData();
            paralleNode = null;
        }
        trigger = false;
        playAttack = false;
        result = ActionResult.Running;
    }
}

/// <summary>
/// 头顶文本
/// </summary>
public class HeadTextNode : PerformNode
{
    Actor actor;
    string headText;
    /// <summary>
    /// Signed hit-point change. A negative value is damage and also triggers OnHurt, while a
    /// positive value heals.
    /// </summary>
    public int hurtValue;
    int mpValue;
    Color color;
    HurtText.MoveType moveType;
    int size;

    /// <summary>
    /// Clears hurtValue so a later OnEnter can't mistake leftover damage for this text. The text is
    /// checked first in any case.
    /// </summary>
    public void SetHeadText(Actor _actor, string _headText, Color _color, HurtText.MoveType _movetype, int _size)
    {
        actor = _actor;
        headText = _headText;
        color = _color;
        hurtValue = 0;
        moveType = _movetype;
        size = _size;
    }

    /// <summary>
    /// The hit-point change is applied to the actor in OnEnter, not here. The defaults are the
    /// Middle move type and size 30.
    /// </summary>
    public void SetHurtValue(Actor _actor, int _value, Color _color, HurtText.MoveType _movetype = HurtText.MoveType.Middle, int _size = 30)
    {
        actor = _actor;
        headText = null;
        hurtValue = _value;
        color = _color;
        moveType = _movetype;
        size = _size;
    }

    public void SetMpValue(Actor _actor, int _mpValue, Color _color, HurtText.MoveType _movetype = HurtText.MoveType.Middle, int _size = 30)
    {
        actor = _actor;
        headText = null;
        mpValue = _mpValue;
        color = _color;
        moveType = _movetype;
        size = _size;
    }


    /// <summary>
    /// Picks one case in order: non-empty text, then a non-zero hp change, then a non-zero mp
    /// change for a Player only. For example, a hurtValue of -12 on an actor with 100 hp leaves 88
    /// hp, calls OnHurt and shows "12". A hurtValue of +5 adds hp and shows "5" with no OnHurt, so
    /// only the colour tells the two apart.
    /// </summary>
    protected override void OnEnter()
    {
        if (actor != null)
        {
            if (headText != null && headText != "")
            {
                actor.SetHurtValue(headText, color, moveType, this.size);
            }
            else if (hurtValue != 0)
            {
                int string_hurtValue = Mathf.Abs(hurtValue);
                actor.hp = (int)(actor.hp + hurtValue);
                if (hurtValue < 0)
                    actor.OnHurt();
                actor.SetHurtValue(string_hurtValue.ToString(), color, moveType, this.size);

            }
            else if (mpValue != 0 && actor is Player)
            {
                // The mp change goes to the shared PlayerInfo, not to the actor, which is why only
                // a Player qualifies.
                PlayerInfo.instance.mp += mpValue;
                actor.SetHurtValue(Mathf.Abs(mpValue).ToString(), color, moveType, this.size);
            }
        }
    }

    /// <summary>
    /// All the work is done in OnEnter, so the node finishes on its first tick.
    /// </summary>
    protected override ActionResult OnExcute()
    {

        return ActionResult.Success;
    }

    /// <summary>
    /// headText becomes "", which OnEnter treats the same as null.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();

        actor = null;
        headText = "";
        hurtValue = 0;
        mpValue = 0;
        color = Color.white;
    }
}

/// <summary>
/// 获得金币
/// </summary>
public class GoldNode : PerformNode
{
    Actor actor;
    int addgold;

    public void SetActor(Actor _actor, int _addgold)
    {
        actor = _actor;
        addgold = _addgold;
    }

    /// <summary>
    /// Only a Player gains gold, and only for a positive amount. Zero or negative amounts change
    /// nothing.
    /// </summary>
    protected override void OnEnter()
    {
        if (actor == null) { return; }
        if (actor is Player && addgold > 0)
        {
            PlayerInfo.instance.gold += addgold;
        }
    }

    protected override ActionResult OnExcute()
    {
        return ActionResult.Success;
    }

    public override void ResetData()
    {
        base.ResetData();

        actor = null;
    }
}

/// <summary>
/// 死亡
/// </summary>
public class DeathNode : PerformNode
{
    Actor actor;

    public void SetActor(Actor _actor)
    {
        actor = _actor;
    }

    /// <summary>
    /// Player, Sling and Turret call OnDeath and play the "die" clip, where either callback sets
    /// Success. Every other type only calls OnDeath.
    /// </summary>
    protected override void OnEnter()
    {
        if (actor == null) { return; }
        if (actor.sceneObjType == SceneObjType.Player || actor.sceneObjType == SceneObjType.Sling || actor.sceneObjType == SceneObjType.Turret)
        {
            actor.OnDeath();
            actor.PlayAnimation(actor.moveDir, "die", 1.0f,
            () =>
            {
                actionResult = ActionResult.Success;
            },
            () =>
            {
                actionResult = ActionResult.Success;
            });
            if (actor.sceneObjType == SceneObjType.Player)
            {
                // The death counter rises only in a dungeon stage, while the achievement event
                // below fires for every player death.
                if (Stage.GetCurStageType() == StageType.DungeonStage)
                {
                    PlayerInfo.instance.dieCount++;
                }
                //日志统计
                EventGenerator.FireEvent<AchievementType,int,AchievementUpdateType,int>(GeneratorType.AchievementUpdate,AchievementType.dienum,1, AchievementUpdateType.add,0);
            }
        }
        else
        {
            actor.OnDeath();
        }
    }

    /// <summary>
    /// Only a Player waits for the die clip. A Sling or Turret also plays it, but the node reports
    /// Success right away.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        if (actor.sceneObjType == SceneObjType.Player)
        {
            return actionResult;
        }
        else
        {
            return ActionResult.Success;
        }
    }

    public override void ResetData()
    {
        base.ResetData();

        actor = null;
    }
}

/// <summary>
/// 虚假的死亡
/// </summary>
public class SpuriousDeathNode : PerformNode
{
    Actor actor;

    public void SetActor(Actor _actor)
    {
        actor = _actor;
    }

    /// <summary>
    /// Calls OnSpuriousDeath on a non-null actor. The node finishes on its first tick.
    /// </summary>
    protected override void OnEnter()
    {
        if (actor != null)
        {
            actor.OnSpuriousDeath();
        }
    }

    protected override ActionResult OnExcute()
    {
        return ActionResult.Success;
    }
}

/// <summary>
/// 布灭死亡回调
/// </summary>
public class BuMieDeathNode : PerformNode
{
    Actor actor;
    public void SetActor(Actor _actor)
    {
        actor = _actor;
    }

    /// <summary>
    /// Sets the actor's hp back to the value held in its tallyBook, then shows an effect at the
    /// bottom and plays a sound.
    /// </summary>
    protected override void OnEnter()
    {
        if(actor != null)
        {
            actor.hp = actor.tallyBook.curHp;
            actor.ShowEffect(ActorPlace.bottom, "BuffPayer", AttachPlace.fbxRoot);
            //播放音效
            AudioSourceManager.Instance.PlaySound("zhuanpan", false);
        }
    }

    protected override ActionResult OnExcute()
    {
        return ActionResult.Success;
    }
}

/// <summary>
/// Revives an actor during its first OnExcute tick rather than on entry. It sets hp, shows an
/// effect, plays a sound and finishes in that same tick.
/// </summary>
public class ResurgenceNode : PerformNode
{
    Actor actor;
    /// <summary>
    /// An absolute hit-point value that is assigned to the actor, not added.
    /// </summary>
    int hp;

    public void SetActor(Actor _actor, int _hp)
    {
        actor = _actor;
        hp = _hp;
    }

    protected override ActionResult OnExcute()
    {
        actor.hp = hp;
        actor.ShowEffect(ActorPlace.bottom, "fuhuo", AttachPlace.fbxRoot);
        AudioSourceManager.Instance.PlaySound("relive", false);
        return ActionResult.Success;
    }
}

/// <summary>
/// 移动
/// </summary>
public class MoveNode : PerformNode
{
    List<XyNode> _path = null;
    Actor actor;

    /// <summary>
    /// Keeps the caller's list as given. The actor walks it after OnEnter.
    /// </summary>
    public void SetPath(Actor _actor, List<XyNode> _curPath)
    {
        _path = _curPath;
        actor = _actor;
    }

    /// <summary>
    /// Builds a two-point path from the actor's current cell straight to the target cell, with no
    /// pathfinding.
    /// </summary>
    public void MovePos(Actor _actor, int _x, int _y)
    {
        actor = _actor;
        _path = new List<XyNode>() { new XyNode(_actor.xPos,_actor.yPos),new XyNode(_x, _y) };
    }

    /// <summary>
    /// The actor does the movement itself after MoveTo. This node only starts it, sets the move
    /// clip, and then polls findingPathState.
    /// </summary>
    protected override void OnEnter()
    {
        if (actor != null)
        {
            actor.MoveTo(_path);
            actor.PlayAnimation(actor.moveDir, actor.GetMoveClipName(), 1.0f, null, null);
        }
    }

    protected override ActionResult OnExcute()
    {

        if (actor != null)
        {
            if (actor.findingPathState == FindingPathState.Arrive)
            {
                // A mob that arrives in the same row or column as the player turns to face the
                // player before standing.
                if (actor.sceneObjType == SceneObjType.Mob)
                {
                    Player player = PlayerStage.Instance.player;
                    if (actor.xPos == player.xPos || actor.yPos == player.yPos)
                    {
                        Vector3 thisToplayer = player.position - actor.position;
                        MoveDirection dir = Utils.ToSpriteDirection(thisToplayer.normalized);
                        actor.SetCurveDirection(dir);
                    }
                }
                actor.PlayAnimation(actor.moveDir, "stand", 1.0f, null, null);

                return ActionResult.Success;
            }
            else if (actor.findingPathState == FindingPathState.Failure)
            {
                // A failed path makes the node fail, so the caller can react.
                return ActionResult.Failure;
            }
        }
        else
        {
            return ActionResult.Failure;
        }



        return ActionResult.Running;
    }

    public override void ResetData()
    {
        base.ResetData();

        _path = null;
        actor = null;
    }
}

/// <summary>
/// 等待移动结束
/// </summary>
public class WaitForMoveEnd : PerformNode
{
    ThingNode thingnode;
    Actor actor;

    public void SetActor(Actor _actor, ThingNode _thingnode)
    {
        actor = _actor;
        thingnode = _thingnode;
    }

    /// <summary>
    /// The node stays Running while the actor is null or still moving.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        if (actor != null && !actor.isMoving)
        {
            return ActionResult.Success;
        }
        return ActionResult.Running;
    }

    public override void ResetData()
    {
        base.ResetData();

        actor = null;
    }
}

/// <summary>
/// 角色移动
/// </summary>
public class ActorMoveNode : PerformNode
{
    /// <summary>
    /// Grid cells to walk through. They are turned into world positions each tick.
    /// </summary>
    List<XyNode> path;

    Actor actor;

    /// <summary>
    /// Set when no movement is needed because the actor already stands at its cell centre. OnExcute
    /// then succeeds at once.
    /// </summary>
    bool complete;
    /// <summary>
    /// Index of the waypoint being walked toward. It only grows, and reaching path.Count ends the
    /// walk.
    /// </summary>
    int nodeIndex;
    /// <summary>
    /// World units per second. At 60 frames per second one step is 7/60, about 0.117 units.
    /// </summary>
    float moveSpeed = 7.0f;

    /// <summary>
    /// Asked on arrival at the last waypoint. When it returns false the actor switches to the stand
    /// clip. When it is null the move clip keeps playing.
    /// </summary>
    System.Func<bool> beforehand;


    /// <summary>
    /// Picks the first waypoint so the actor does not walk back to path[0] when it is already
    /// heading for path[1]. If the direction from path[0] to path[1] matches the direction from the
    /// actor to path[1], with a dot product between 0.99 and 1.01, walking starts at index 1. For
    /// example, an actor halfway between cells (2,3) and (3,3) gives a dot of about 1 and skips
    /// (2,3).
    /// </summary>
    public void SetPath(Actor _actor, List<XyNode> _curPath, System.Func<bool> _beforehand = null)
    {
        actor = _actor;
        path = _curPath;
        beforehand = _beforehand;
        if (path.Count > 1)
        {
            Vector3 pos1 = PlayerStage.Instance.CoordinateToPostion(path[0].x, path[0].y);
            Vector3 pos2 = PlayerStage.Instance.CoordinateToPostion(path[1].x, path[1].y);
            Vector3 target = (pos2 - pos1).normalized;
            Vector3 forward = (pos2 - actor.position).normalized;
            float dot = Vector3.Dot(target, forward);
            if (dot <= 1.01f && dot >= 0.99f)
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
            // A path with one point or none: if the actor is centred on its cell there is nothing
            // to do, otherwise it walks back to that cell's centre.
            if (IsStandOrigin())
            {
                complete = true;
            }
            else
            {
                path = new List<XyNode>() { new XyNode(actor.xPos, actor.yPos) };
            }

        }
    }

    /// <summary>
    /// Same start logic as the list overload, but it builds the path itself. The target being the
    /// actor's own cell is handled first, so StartPath is not asked for a path to where the actor
    /// already is.
    /// </summary>
    public void SetPath(Actor _actor, int _x, int _y, System.Func<bool> _beforehand = null)
    {
        actor = _actor;
        beforehand = _beforehand;


        if (_x == actor.xPos && _y == actor.yPos)
        {
            if (IsStandOrigin())
            {
                complete = true;
            }
            else
            {
                path = new List<XyNode>() { new XyNode(actor.xPos, actor.yPos) };
            }
            return;
        }

        path = PlayerStage.Instance.StartPath(actor, _x, _y, false);
        if (path.Count > 1)
        {
            Vector3 pos1 = PlayerStage.Instance.CoordinateToPostion(path[0].x, path[0].y);
            Vector3 pos2 = PlayerStage.Instance.CoordinateToPostion(path[1].x, path[1].y);
            Vector3 target = (pos2 - pos1).normalized;
            Vector3 forward = (pos2 - actor.position).normalized;
            float dot = Vector3.Dot(target, forward);
            if (dot <= 1.01f && dot >= 0.99f)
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
            if (IsStandOrigin())
            {
                complete = true;
            }
            else
            {
                path = new List<XyNode>() { new XyNode(actor.xPos, actor.yPos) };
            }

        }
    }

    protected override void OnEnter()
    {
    }

    /// <summary>
    /// Each tick it moves the actor toward path[nodeIndex]. Once within about 0.2 units (the
    /// squared distance is compared), it snaps to the waypoint and moves on. It fails if the next
    /// cell is not walkable, and succeeds after the last waypoint.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        if (complete || actor.canvas == null)
        {
            return ActionResult.Success;
        }

        if (path.Count > 0)
        {
            Vector3 nodef = PlayerStage.Instance.CoordinateToPostion(path[nodeIndex].x, path[nodeIndex].y);
            Vector3 __distence = nodef - actor.position;

            // 0.040000003 is the squared form of the roughly 0.2-unit arrival distance, which
            // avoids a square root.
            if (__distence.sqrMagnitude <= 0.040000003f)
            {
                actor.position = nodef;

                // The canvas is kept at the actor's position after every change, so the two never
                // drift apart.
                actor.canvas.transform.position = actor.position;
                nodeIndex++;
                if (nodeIndex == path.Count)
                {
                    if (beforehand != null && !beforehand())                  
                         actor.PlayAnimation(actor.moveDir, "stand", 1.0f, null, null);

                    return ActionResult.Success;
                }
                else
                {
                    XyNode _node = path[nodeIndex];
                    // Walkability is checked only when the next cell becomes the target, so a cell
                    // blocked mid-step stops the walk at the previous waypoint.
                    if (!PlayerStage.Instance.GetWalkable(_node.x, _node.y, actor))
                    {
                        actor.PlayAnimation(actor.moveDir, "stand", 1.0f, null, null);
                        return ActionResult.Failure;
                    }
                }
            }

            Vector3 _dir = (nodef - actor.position).normalized;
            // The step scales with frame time, so speed is independent of frame rate.
            Vector3 _mdis = _dir * Time.deltaTime * moveSpeed;
            actor.moveDir = Utils.ToSpriteDirection(_dir);
            actor.PlayAnimation(actor.moveDir, actor.GetMoveClipName(), 1.0f, null, null);

            // If this step would pass the waypoint, the actor lands exactly on it, so it never
            // overshoots and oscillates.
            if (_mdis.sqrMagnitude >= __distence.sqrMagnitude)
            {
                actor.position = nodef;
                actor.canvas.transform.position = actor.position;
            }
            else
            {
                actor.position += _mdis;
                actor.canvas.transform.position = actor.position;
            }
        }

        return ActionResult.Running;
    }

    /// <summary>
    /// True when the actor is within about 0.2 units of the centre of its current grid cell.
    /// </summary>
    private bool IsStandOrigin()
    {
        return (PlayerStage.Instance.CoordinateToPostion(actor.xPos, actor.yPos) - actor.position).sqrMagnitude <= 0.040000003f;
    }

    /// <summary>
    /// Either marks the node complete or sets the path to just the actor's own cell, matching the
    /// inline branches in both SetPath overloads.
    /// </summary>
    private void ToStandOrigin()
    {
        if (IsStandOrigin())
        {
            complete = true;
        }
        else
        {
            path = new List<XyNode>() { new XyNode(actor.xPos, actor.yPos) };
        }
    }
    /// <summary>
    /// complete and nodeIndex must be cleared here, because SetPath sets nodeIndex only for paths
    /// longer than one point and never clears complete.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        path = null;
        actor = null;
        beforehand = null;
        complete = false;
        nodeIndex = 0;
    }
}

/// <summary>
/// 角色睡眠
/// </summary>
public class ActorSleepNode : PerformNode
{
    Actor mob;
    bool awake;

    public void SetSleep(Actor _mob, bool _awake)
    {
        mob = _mob;
        awake = _awake;
    }

    /// <summary>
    /// An awake value of true clears isSleep and false sets it. The change happens on the first
    /// tick, which also completes the node.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        mob.isSleep = !awake;
        return ActionResult.Success;
    }

    public override void ResetData()
    {
        base.ResetData();

        mob = null;
        awake = false;
    }
}

/// <summary>
/// 战斗特殊事件（触发陷阱，刷怪，开机关）基类
/// </summary>
public class ButtleBaseNode : PerformNode
{
    /// <summary>
    /// Pending node groups, one ParallelNode per scene object, waiting for an event such as a
    /// bullet hit to release them into triggerList.
    /// </summary>
    protected Dictionary<SceneObj, PerformNode> triggerNode = new Dictionary<SceneObj, PerformNode>();

    /// <summary>
    /// Released groups, run every tick until each one finishes.
    /// </summary>
    protected List<PerformNode> triggerList = new List<PerformNode>();

    /// <summary>
    /// The first node for an object takes a pooled ParallelNode for it, and later nodes join the
    /// same group. Values in this dictionary are expected to be ParallelNode.
    /// </summary>
    public void AddNode(SceneObj sceneObj, PerformNode _node)
    {
        if (triggerNode.ContainsKey(sceneObj))
        {
            (triggerNode[sceneObj] as ParallelNode).AddNode(_node);
        }
        else
        {
            ParallelNode __node = NodePool.GetNode<ParallelNode>();
            triggerNode[sceneObj] = __node;
            __node.AddNode(_node);
        }
    }

    /// <summary>
    /// The node returns actionResult only when nothing is pending or running. Until then it keeps
    /// running the released groups, so a subclass finishes the node by setting actionResult and
    /// releasing every group.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        if (triggerNode.Count == 0 && triggerList.Count == 0)
        {
            return actionResult;
        }

        int i = 0;
        while (i < triggerList.Count)
        {
            ActionResult _result = triggerList[i].RunNode();
            if (_result == ActionResult.Success || _result == ActionResult.Failure)
            {
                // The index is not advanced after removal, so the element shifted into slot i is
                // not skipped. For example, if the first of two groups finishes, the second moves
                // to index 0 and still runs this tick.
                triggerList.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        return ActionResult.Running;
    }

    /// <summary>
    /// Both pending and released groups are reset before the collections are cleared, so none of
    /// them keeps state into the next reuse of this pooled node.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        var __triggerNode = triggerNode.GetEnumerator();
        while (__triggerNode.MoveNext())
        {
            __triggerNode.Current.Value.ResetData();
        }
        triggerNode.Clear();
        for (int i = 0; i < triggerList.Count; i++)
        {
            triggerList[i].ResetData();
        }
        triggerList.Clear();
    }
}

/// <summary>
/// 怪物发射子弹
/// </summary>
public class MobBulletNode : ButtleBaseNode
{
    string bulletName;
    string explode;
    /// <summary>
    /// Kept so ResetData can recycle the bullet, even one still in flight.
    /// </summary>
    Bullet bullet;

    Vector3 start;
    Vector3 end;


    public void SetBullet(string _bulletName, string _explosionName)
    {
        bulletName = _bulletName;
        explode = _explosionName;
    }

    public void SetBulletPath(Vector3 _start, Vector3 _end)
    {
        start = _start;
        end = _end;
    }

    /// <summary>
    /// Fires the bullet from start to end. On each impact callback with grid coordinates x and y,
    /// every scene object returned there that still has a pending group is released once and gets
    /// an explosion effect. The final callback releases all groups that were never hit and sets
    /// Success, so the node finishes when those groups complete.
    /// </summary>
    protected override void OnEnter()
    {

        bullet = Bullet.NewBullet(bulletName, explode);
        bullet.Send(start, end, 1.5f, 45, (x, y) =>
            {
                List<SceneObj> collSceneObjs = PlayerStage.Instance.GetSceneObjs(x, y, 3);
                if (collSceneObjs != null)
                {
                    for (int i = 0; i < collSceneObjs.Count; i++)
                    {
                        PerformNode node = null;
                        triggerNode.TryGetValue(collSceneObjs[i], out node);
                        if (node != null)
                        {
                            triggerList.Add(node);
                            // The object's group is removed from the pending set so a later impact
                            // on the same object does not release it twice.
                            triggerNode.Remove(collSceneObjs[i]);
                            ParticleCtrl effect = ParticlePool.Instance.GetObject(explode);
                            effect.TurnOn = true;
                            Utils.SetTransParent(effect.gameObject, collSceneObjs[i].canvas.transform);
                            Vector3 efxPos = effect.transform.localPosition;
                            // The explosion is attached to the object's canvas and raised 1.5
                            // units on y.
                            efxPos.y += 1.5f;
                            effect.transform.localPosition = efxPos;
                            effect.SetObstacleLayer(collSceneObjs[i].xPos, collSceneObjs[i].yPos, CanvasWeight.Weight1);
                        }
                    }
                }
            }, () =>
            {
                var __triggerNode = triggerNode.GetEnumerator();
                while (__triggerNode.MoveNext())
                {
                    triggerList.Add(__triggerNode.Current.Value);
                }
                triggerNode.Clear();
                actionResult = ActionResult.Success;
            });
    }

    public override void ResetData()
    {
        base.ResetData();

        bulletName = "";
        explode = "";
        if (bullet != null)
        {
            bullet.Recycle();
        }
        bullet = null;
        start = Vector3.zero;
        end = Vector3.zero;
    }
}

/// <summary>
/// Plays a sound and places a pooled particle effect at the scene object's position, parented to
/// the tile map. It finishes on its first tick.
/// </summary>
public class ThunderBulletNode : PerformNode
{
    string path;
    float time;
    SceneObj sceneObj;

    /// <summary>
    /// Takes a bare effect name and prefixes it with "Prefabs/Effect/". SetBulletPath takes the
    /// full path instead. Either result is used as the ParticlePool key.
    /// </summary>
    public void SetBulletName(SceneObj _hurter,string _bulletName)
    {
        path = "Prefabs/Effect/" + _bulletName;
        time = 0;

        sceneObj = _hurter;
    }

    public void SetBulletPath(SceneObj _hurter, string _path)
    {
        path = _path;
        time = 0;
        sceneObj = _hurter;
    }

    protected override void OnEnter()
    {
      
        time = 0;
        AudioSourceManager.Instance.PlaySound("wallcrash14", false);
        tk2dTileMap tileMap = PlayerStage.tileMapMng.tileMap;
        ParticleCtrl effect = ParticlePool.Instance.GetObject(path);
        effect.TurnOn = true;
        Utils.SetTransParent(effect.gameObject, tileMap.transform);
        effect.transform.position = sceneObj.position;
        effect.SetObstacleLayer(sceneObj.xPos, sceneObj.yPos, CanvasWeight.Weight1);

    }

    protected override ActionResult OnExcute()
    {
        return ActionResult.Success;

    }

    public override void ResetData()
    {
        base.ResetData();

        path = "";
        time = 0;
        sceneObj = null;
    }
}

/// <summary>
/// 开某个机关（撬棒，按钮。。。）
/// </summary>
public class BreakerNode : PerformNode
{
    Actor actor;
    Breaker breaker;
    /// <summary>
    /// Locked while the attack clip plays, and unlocked at the clip's end or on reset, so the lock
    /// is not left on.
    /// </summary>
    ThingNode mThingNode;

    public void SetBreaker(Actor _player, Breaker _breaker, ThingNode _thingnode)
    {
        actor = _player;
        breaker = _breaker;
        mThingNode = _thingnode;
    }

    /// <summary>
    /// Turns the actor toward the breaker and plays its attack clip. The breaker opens in the first
    /// callback, and the node finishes in the second.
    /// </summary>
    protected override void OnEnter()
    {
        mThingNode.lockThing = true;
        actor.FaceToObj(breaker);
        actor.PlayAnimation(actor.moveDir, (actor).GetAttackAni(), 1.5f, () =>
        {
            if (breaker == null || actor == null)
                return;
            if (!breaker.isBreak)
            {
                // Only a Crock can trigger. Random.Range with ints returns 0 to 99, and values up
                // to 25 pass, so 26 of 100 outcomes (a 26% chance) trigger it.
                bool trigger = breaker.breakType == BreakType.Crock && UnityEngine.Random.Range(0, 100) <= 25;
                breaker.OpenBreak(trigger);
                if (trigger)
                {
                    Player player = actor as Player;
                    // Only a Player is hurt by the triggered result. Other actors still open the
                    // breaker.
                    if (player != null)
                        player.HurtByBat();

                    //日志统计
                    if (actor is Player)
                    {
                        EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.batAttack, 1, AchievementUpdateType.add, 0);
                    }
                }

                //日志统计
                if (actor is Player)
                {
                    if (breaker.breakType == BreakType.Human)
                    {
                        EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.openmob, 1, AchievementUpdateType.add, 0);
                        if (PlayerStage.Instance.tileMapName == "scene6a")//打开地堡诱敌器
                        {
                            EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.youmingbreak, 1, AchievementUpdateType.add, 0);
                        }
                    }
                    else if (breaker.breakType == BreakType.Crock)
                    {
                        EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.opencrock, 1, AchievementUpdateType.add, 0);
                    }
                }
            }
        },
        () =>
        {
            if (mThingNode != null)
            {
                mThingNode.lockThing = false;
            }
            if (actor != null)
            {
                actor.PlayAnimation(actor.moveDir, "stand", 1.0f, null, null);
            }

            // The node completes only when the clip has finished, not when the breaker opens.
            actionResult = ActionResult.Success;
        });
    }

    /// <summary>
    /// Unlocks the ThingNode even if the clip never finished.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();

        actor = null;
        breaker = null;
        if (mThingNode != null)
        {
            mThingNode.lockThing = false;
        }
        mThingNode = null;
    }
}

/// <summary>
/// 打开宝箱
/// </summary>
public class OpenTreasureNode : PerformNode
{
    Actor actor;
    Treasure treasure;
    /// <summary>
    /// Set by the open clip's second callback. OnExcute also waits for the treasure's own
    /// animation.
    /// </summary>
    bool playerAnimend;

    public void SetOpen(Actor _player, Treasure _treasure)
    {
        actor = _player;
        treasure = _treasure;
    }

    /// <summary>
    /// Hides the player's weapon and plays the open clip at speed 2.5. The first callback opens the
    /// treasure once, and the second restores the stand clip and the weapon.
    /// </summary>
    protected override void OnEnter()
    {
        actor.FaceToObj(treasure);
        Player palyer = actor as Player;
        palyer.HideWeapon();
        playerAnimend = false;
        actor.PlayAnimation(actor.moveDir, PlayerInfo.instance.openAni, 2.5f, () =>
        {
            if (treasure == null || actor == null)
            {
                return;
            }
            if (!treasure.isOpen)
            {
                treasure.Open();
                //日志统计
                if (actor is Player)
                {
                    EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.openbox, 1, AchievementUpdateType.add, 0);
                }
            }
        },
        () =>
        {
            if (actor != null)
            {
                actor.PlayAnimation(actor.moveDir, "stand", 1.0f, null, null);
                palyer.ShowWeapon();
            }
            playerAnimend = true;
        });
    }

    /// <summary>
    /// Succeeds only when both the player's clip and the treasure's animation have ended.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        if (!(playerAnimend && treasure.animEnd))
        {
            return ActionResult.Running;
        }
        else
        {
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Restores the stand clip and the weapon when an actor is still set, covering a reset that
    /// happens before the clip ends.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();

        if (actor != null)
        {
            Player player = actor as Player;
            actor.PlayAnimation(actor.moveDir, "stand", 1.0f, null, null);
            player.ShowWeapon();
        }

        actor = null;
        treasure = null;
    }
}

/// <summary>
/// 开门
/// </summary>
public class BreakerOpen : PerformNode
{
    Breaker breaker;

    public void SetOpen(Breaker _breaker)
    {
        breaker = _breaker;
    }

    /// <summary>
    /// Opens the breaker with the same 26% Crock roll as BreakerNode, but with no animation, no
    /// hurt and no statistics. A breaker that is already open is left alone, and the node finishes
    /// in one tick.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        if (!breaker.isBreak)
        {
            bool __trigger = breaker.breakType == BreakType.Crock && UnityEngine.Random.Range(0, 100) <= 25;
            breaker.OpenBreak(__trigger);
        }
        return ActionResult.Success;
    }

    public override void ResetData()
    {
        base.ResetData();

        breaker = null;
    }
}

/// <summary>
/// 打开宝箱
/// </summary>
public class TreasureOpen : PerformNode
{
    Treasure treasure;

    public void SetOpen(Treasure _treasure)
    {
        treasure = _treasure;
    }

    /// <summary>
    /// Opens the treasure at once with no animation, firing the open-box achievement only when it
    /// was still closed.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        if (!treasure.isOpen)
        {
            treasure.Open();
            //日志统计
            EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.openbox, 1, AchievementUpdateType.add, 0);
        }

        return ActionResult.Success;
    }

    public override void ResetData()
    {
        base.ResetData();
        treasure = null;
    }
}

/// <summary>
/// Makes an actor and an NPC face each other, swaps the NPC's sprite and, for a normal NPC, opens
/// its dialog.
/// </summary>
public class DialogToNPCNode : PerformNode
{
    public Actor actor;
    public NPC npc;

    public void SetNpc(Actor _actor, NPC _npc)
    {
        actor = _actor;
        npc = _npc;
    }

    /// <summary>
    /// Only a normal NPC with a dialogID other than -1 opens a dialog, and closing it sets Success.
    /// For other NPC types, a -1 ID or missing npcInfo, this method does not set actionResult.
    /// </summary>
    protected override void OnEnter()
    {
        actor.FaceToObj(npc);
        npc.FaceToObj(actor);
        //触发对话
        NPCInfo npcinfo = npc.npcInfo;
        npc.ReplaceSprite();

        if (npcinfo != null)
        {
            NpcType type = npcinfo.npcType;
            switch (type)
            {
                case NpcType.normal:
                    int talkId = npc.npcInfo.dialogID;
                    if (talkId != -1)
                    {
                        Utils.OpenDailog(talkId, npc, () => { actionResult = ActionResult.Success; });
                    }
                    break;
                default:

                    break;
            }
        }
        else
        {
            Debuger.LogError("npcinfo == null!!");
        }
    }

    public override void ResetData()
    {
        base.ResetData();

        actor = null;
        npc = null;
    }
}
