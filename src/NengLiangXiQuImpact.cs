/*
 * On a hit that passes the roll, returns a head text node set up with an MP value of minus
 * intParam for the hurt actor, in the MP colour.
 */
using UnityEngine;
public class NengLiangXiQuImpact : AbilityImpact
{
    public override void OnHitTarget(Actor _hurter, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            HeadTextNode _headTextNode = NodePool.GetNode<HeadTextNode>();
            _headTextNode.SetMpValue(_hurter, -intParam, GameUtils.mpColor, HurtText.MoveType.Middle);
            _performNode = _headTextNode;
        }
    }
}
