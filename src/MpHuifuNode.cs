/*
 * Adds the stored mp to PlayerInfo only when the actor is the Player. For any other actor the node
 * succeeds without changing anything.
 */
using UnityEngine;

public class MpHuiFuNode : PerformNode
{
	private Actor actor;
	private int mp;

	public void SetMp(Actor _actor, int _mp)
	{
		actor = _actor;
		mp = _mp;
	}

	protected override ActionResult OnExcute()
	{
		if (actor is Player)
		{
			PlayerInfo.instance.mp += mp;
		}

		return ActionResult.Success;
	}
}
