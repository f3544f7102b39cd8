/*
 * Removes the buff with the stored id from the stored actor in one run and succeeds. SetBuffInfo
 * must be called first, because OnExcute reads mActor directly.
 */
using UnityEngine;

public class RemoveBuffNode : PerformNode
{
	protected Actor mActor;
	protected int mBuffID;
	 
	public void SetBuffInfo(Actor _actor, int _buffid)
	{
		mActor = _actor;
		mBuffID = _buffid;
	}

	protected override ActionResult OnExcute()
	{
		mActor.RemoveBuff(mBuffID);

		return ActionResult.Success;
	}

	public override void ResetData()
	{
		base.ResetData();

		mActor = null;
		mBuffID = 0;
	}

}
