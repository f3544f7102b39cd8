/*
 * On each move, rolls the chance and queues the buff on the target chosen by releaseTarget. It
 * also adds one stat stack while the target's overlay is below protectMaxOverlay.
 */
using UnityEngine;

public class MoveAddBuffImpact : BuffOverlayImpact {

	public override void OnMove(Actor _mover, out PerformNode _performNode)
	{
		_performNode = null;
        if (IsProbability())
        {
            BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(abilityInfo.buffId);
            AddBuffNode node = NodePool.GetNode<AddBuffNode>();
            Actor buffActor = GetTargetActor(_mover);
            if (buffActor != null) {
                node.SetBuffInfo(buffActor, actor, abilityInfo.buffId, 1);
                // When BuffData is missing, the stat stack is skipped but the buff node is still
                // returned.
                if (buffData != null && buffActor.GetBuffOverlay(abilityInfo.buffId) < buffData.protectMaxOverlay)
                {
                    buffActor.tallyBook.AddBuffProperty(abilityInfo.buffId, 1);
                }
                _performNode = node;
            }
		}
	}
}
