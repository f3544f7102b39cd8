/*
 * Detonates a bomb, then wakes every actor registered through AddHurtActor by clearing its isSleep
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombNode : PerformNode
{
	private Bomb bomb;
	private List<Actor> hurtActor = new List<Actor> ();

	/// <summary>
	/// Clears the hurt list, so AddHurtActor calls must come after SetBomb.
	/// </summary>
	public void SetBomb(Bomb _bomb)
	{
		hurtActor.Clear ();
		bomb = _bomb;
	}
	public void AddHurtActor(Actor _actor)
	{
		hurtActor.Add (_actor);
	}
	protected override ActionResult OnExcute()
	{
		bomb.BombExplod();

		for (int i = 0; i < hurtActor.Count; i++)
		{
			hurtActor [i].isSleep = false;
		}

		return ActionResult.Success;
	}

	public override void ResetData()
	{
		base.ResetData();

		bomb = null;
		hurtActor.Clear ();
	}
}
