/*
 * Applies one buff to an actor in a single run. SetBuffInfo stores the target, the attacker, the
 * buff id and the stack count. OnExcute then adds the buff and passes the attacker, param1 and
 * param2 to it.
 */
using UnityEngine;

public class AddBuffNode : PerformNode
{
	private Actor actor;
	private Actor attackActor;
	private int buffId;
	public int addOverlayCount;

	public int param1;
	public int param2;

	public void SetBuffInfo(Actor _actor, Actor _attacker, int _buff, int _addOverlayCount = 1)
	{
		actor = _actor;
		attackActor = _attacker;
		buffId = _buff;
		addOverlayCount = _addOverlayCount;
	}

	protected override ActionResult OnExcute()
	{
		// AddBuff can return null. In that case the attacker and params are not applied, and the
		// node still reports Success.
		BuffImpact buff = actor.AddBuff(null, buffId, null, addOverlayCount);
		if (buff != null)
		{
			buff.InitPararm(attackActor, param1, param2);
		}

		return ActionResult.Success;
	}

	public override void ResetData()
	{
		base.ResetData();

		actor = null;
		buffId = 0;
		param1 = 0;
	}

}
