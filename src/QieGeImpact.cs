/*
 * Counts how many times the owner hits each unit during a round. At OnExitRound, every
 * still-living unit hit an even number of times gets buffId and/or upBuffId from the owner. All
 * counts are then dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class QieGeImpact : AbilityImpact
{
    /// <summary>
    /// Hit counts keyed by the hit Actor; they only live from the first hit in a round to the next
    /// OnExitRound.
    /// </summary>
    Dictionary<Actor, int> mDicAttackCount = new Dictionary<Actor, int>();
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (_hurter != null)
        {
            int value;
            if (mDicAttackCount.TryGetValue(_hurter, out value))
            {
                mDicAttackCount[_hurter] = value + 1;
            }
            else
            {
                mDicAttackCount.Add(_hurter, 1);
            }
        }
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
        // Created only on the first qualifying unit, so a round with no qualifying unit leaves
        // _performNode null.
        ParallelNode parallelNode = null;
        foreach (var item in mDicAttackCount)
        {
            // The low bit being 0 means an even count. Counts start at 1, so 2, 4, 6 and so on
            // qualify: 3 hits give nothing, 4 hits give the buffs.
            if ((item.Value & 1) == 0 && !item.Key.tallyBook.isDeath)
            {
                if (parallelNode == null)
                {
                    parallelNode = NodePool.GetNode<ParallelNode>();
                }
                if (abilityInfo.buffId > 0)
                {
                    var addBuffNode = NodePool.GetNode<AddBuffNode>();
                    addBuffNode.SetBuffInfo(item.Key, actor, abilityInfo.buffId);
                    parallelNode.AddNode(addBuffNode);
                }
                if (upBuffId > 0)
                {
                    var addBuffNode = NodePool.GetNode<AddBuffNode>();
                    addBuffNode.SetBuffInfo(item.Key, actor, upBuffId);
                    parallelNode.AddNode(addBuffNode);
                }
            }
        }
        if(parallelNode != null)
        {
            _performNode = parallelNode;
        }
        // Counts are cleared whether or not any buff was queued, so odd leftovers do not carry
        // into the next round.
        mDicAttackCount.Clear();
    }
}
