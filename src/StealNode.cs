/*
 * Takes the stored gold amount from the player's gold in one run and succeeds.
 */
using UnityEngine;

public class StealNode : PerformNode
{
	int gold;
	public void SetGold(int _gold)
	{
		gold = _gold;
	}

	protected override ActionResult OnExcute()
	{
		PlayerInfo.instance.gold -= gold;
		
		return ActionResult.Success;
	}


}
