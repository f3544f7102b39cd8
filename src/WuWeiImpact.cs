//无为
public class WuWeiImpact : BuffOverlayImpact
{
    /// <summary>
    /// With intParam above zero, moving the actor removes the ability's buff through the
    /// coordinateChange subscription made here.
    /// </summary>
    protected override void OnAbilityActive()
    {
        if (this.intParam > 0)
        {
            this.actor.coordinateChange += this.OnActorCordinateChange;//移动令buff消失
        }
    }

    protected override void OnAbilityDisable()
    {
        if (this.intParam > 0)
        {
            // Unsubscribes under the same condition, so adding and removing the handler stay
            // paired as long as intParam is unchanged between activation and disable.
            this.actor.coordinateChange -= this.OnActorCordinateChange;
        }
    }

    protected void OnActorCordinateChange(SceneObj _obj, int _x, int _y)
    {
        // Any coordinate change removes the buff found, whatever its overlay count.
        BuffImpact bufferImpact = this.actor.FindBuffImpact(this.abilityInfo.buffId);
        if (bufferImpact != null)
        {
            this.actor.RemoveBuff(bufferImpact);
        }
    }

    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        // With upIntParam set and the buff at maxOverlay, incoming physical damage is cut by
        // upIntParam percent: 80 at 25 becomes 60. Other damage types are unchanged.
        if (this.upIntParam > 0)
        {
            BuffImpact bufferImpact = this.actor.FindBuffImpact(this.abilityInfo.buffId);
            if (bufferImpact != null && bufferImpact.overlayCount >= bufferImpact.maxOverlay)
            {
                _damagValue.physicalDamage = _damagValue.physicalDamage * (100 - this.upIntParam) / 100;
            }
        }
    }

    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (this.IsProbability())
        {
            // Without buff config for the ability's buff id, nothing happens.
            BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(this.abilityInfo.buffId);
            if (buffData == null)
            {
                return;
            }

            AddBuffNode node = NodePool.GetNode<AddBuffNode>();
            node.param1 = _damagValue.GetDamage();
            Actor target = this.GetTargetActor(_hurter);
            if (null != target)
            {
                node.SetBuffInfo(target, actor, this.abilityInfo.buffId, 1);
                // The stack is recorded only below protectMaxOverlay.
                if (target.GetBuffOverlay(this.abilityInfo.buffId) < buffData.protectMaxOverlay)
                {
                    target.tallyBook.AddBuffProperty(this.abilityInfo.buffId, 1);
                }
            }
            _performNode = node;
        }
    }
}
