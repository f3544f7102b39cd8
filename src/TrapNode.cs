/*
 * Fires the stored trap with Play in one run and reports Success. ResetData clears the trap.
 */
using UnityEngine;

public class TrapNode : PerformNode
{
	private Trap trap;

	public void SetTrap(Trap _trap)
	{
		trap = _trap;
	}

	protected override ActionResult OnExcute()
	{
		trap.Play();

		return ActionResult.Success;
	}

	public override void ResetData()
	{
		base.ResetData();

		trap = null;
	}
}
