/// <summary>
/// When the actor is hurt, it may stack the ability's buff on whichever actor GetTargetActor picks
/// from the attacker. The chance is probability out of 100, halved when the actor's base physical
/// defense does not exceed its base physical attack: probability 40 with defense 10 and attack 20
/// gives 20. A XuanGuang buff is skipped when the attacker is already dizzy, stacks are recorded
/// only below protectMaxOverlay, and a JiYun buff makes the target perform stunning.
/// </summary>
public  class WeiSheImpact : BuffOverlayImpact
{
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        int value = probability;
        if (actor.actorInfo.GetProperty(PropertyType.PhysicalDefense, PropertyPart.basics) <= actor.actorInfo.GetProperty(PropertyType.PhysicalAttack, PropertyPart.basics))
        {
            value /= 2;
        }
        if (UnityEngine.Random.Range(0, 100) < value)
        {
            BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(this.abilityInfo.buffId);
            if (null != buffData && buffData.buffStatus == BuffStatus.XuanGuang && _attacker.dizziness)
            {
                return;
            }
            AddBuffNode node = NodePool.GetNode<AddBuffNode>();
            node.param1 = _damagValue.GetDamage();
            Actor target = this.GetTargetActor(_attacker);
            if (null != target)
            {
                node.SetBuffInfo(target, actor, this.abilityInfo.buffId, 1);
                if (null != buffData && target.GetBuffOverlay(this.abilityInfo.buffId) < buffData.protectMaxOverlay)
                {
                    target.tallyBook.AddBuffProperty(this.abilityInfo.buffId, 1);
                }
                _performNode = node;
            }
            if (null != target && null != buffData && buffData.buffStatus == BuffStatus.JiYun)
            {
                target.PerformStunning();
            }
        }
    }
}
