/*
 * Plays one named animation on an actor as a perform node, and can run extra nodes in parallel
 * with it. Nodes added through AddNode go into a ParallelNode taken from NodePool. That node runs
 * from the first callback given to PlayAnimation, then again on each OnExcute once trigger is set.
 * The node reports Success only after the second callback sets actionResult. isPlayer makes
 * StartAttack begin the animation once per use, and ResetData clears it.
 */
using UnityEngine;

public class ActorPlayAnimNode : PerformNode {
    protected Actor actor;
    protected float speed = 1.0f;
    protected ParallelNode paralleNode;
    protected MoveDirection moveDir;
    protected bool trigger;
    protected string animName;
    /// <summary>
    /// Must be called before the node runs, because OnEnter and OnExcute dereference actor without
    /// a null check.
    /// </summary>
    public void SetAttacker(string _animName, Actor _actor, MoveDirection _moveDirection, float _speed = 1.5f)
    {
        animName = _animName;
        actor = _actor;
        speed = _speed;
        moveDir = _moveDirection;
    }
    public void AddNode(PerformNode _node){
        if(paralleNode == null){
            paralleNode = NodePool.GetNode<ParallelNode>();
        }
        paralleNode.AddNode(_node);
    }
    private bool isPlayer = false;
	protected override void OnEnter()
	{
        // If the actor is not initialised yet, nothing starts here; OnExcute keeps returning
        // Running and starts the animation on a later tick.
        if(actor.isInit){
            StartAttack();
        }
	}
	void StartAttack(){
        if (isPlayer)
        {
            return;
        }
        // Set before OnStartAttack, so later calls from OnEnter or OnExcute do not start the
        // animation a second time.
        isPlayer = true;
        OnStartAttack();
    }
    protected void OnStartAttack(){
        actor.PlayAnimation(moveDir, animName, speed, () => {
            if (paralleNode != null)
            {
			    result = paralleNode.RunNode();
            }
            trigger = true;
        }, () => {
            trigger = true;
            actionResult = ActionResult.Success;
        });

    }
	protected override ActionResult OnExcute()
	{
        if(!actor.isInit){
            return ActionResult.Running;
        }
        StartAttack();
        if(paralleNode != null){
            if (trigger)
            {
                result = paralleNode.RunNode();
            }
            //actionresult 需要等待 actor.PlayAnimation 最后回调返回 Success
            return actionResult;
        }
        return actionResult;
	}

	public override void ResetData()
	{

		base.ResetData();
        actor = null;
        if(paralleNode != null){
            paralleNode.ResetData();
            // Cleared so that the next AddNode after a reset pulls a fresh ParallelNode from
            // NodePool.
            paralleNode = null;
        }
        trigger = false;
        isPlayer = false;
        animName = "";
        result = ActionResult.Running;
	}
    protected ActionResult result = ActionResult.Running;
}
