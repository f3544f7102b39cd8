using UnityEngine;
/// <summary>
/// 受到攻击时移除对方一个buff
/// </summary>
public class HurtDelBuffImpact : BuffOverlayImpact
{
    public override void OnHurt(Actor _hurter, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            Actor _target = GetTargetActor(_hurter);
            if (_target!=null&&_target.buffImpact.Count>0)
            {
                RemoveBuffNode _removeBuffNode = NodePool.GetNode<RemoveBuffNode>();
                // The buff ID is picked from the target's buff list, then removed from the
                // target.
                int buffID =_target.buffImpact[Random.Range(0, _target.buffImpact.Count)].buffInfo.configId;                
                _removeBuffNode.SetBuffInfo(_target, buffID);
                _target.tallyBook.RemoveBuff(buffID);
                _performNode = _removeBuffNode;
            }            
        }
    }
}
