/// <summary>
/// 天神下凡
/// </summary>
public class TianShenXiaFanImpact : AbilityImpact
{
    /// <summary>
    /// Whether the tracked buff was present at the last round end; starting true means the first
    /// round without it grants the ability's buff once.
    /// </summary>
    bool mHasABuff = true;
    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
           // intParam is the id of the tracked buff, separate from abilityInfo.buffId, which is
           // the buff granted.
           int buffId = this.intParam;
        // Without the tracked buff, the ability's buff is granted once if the flag is set, and the
        // defense bonus is cleared.
        if (this.actor.GetBuffOverlay(buffId) <= 0)//没有buff时
        {
            if (mHasABuff)
            {
                BuffData bData = LoaderManager.Instance.GetConfigData<BuffData>(this.abilityInfo.buffId);
                AddBuffNode cBuffNode = NodePool.GetNode<AddBuffNode>();
                cBuffNode.SetBuffInfo(actor, actor, bData.id, 1);
                // The stack is recorded only below protectMaxOverlay; the node is returned even at
                // the cap.
                if (this.actor.GetBuffOverlay(bData.id) < bData.protectMaxOverlay)
                {
                    actor.tallyBook.AddBuffProperty(bData.id, 1);
                }
                _performNode = cBuffNode;
                // Reset so that the grant happens once until a round end again sees the tracked
                // buff.
                mHasABuff = false;
            }

            this.mAbilityInfo.abilityPropertys.Clear();
        }
        else
        {
            if (this.upIntParam > 0)
            {
                // While the tracked buff is on, grants upIntParam*100 physical defense rate.
                this.mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalDefenseRate, this.upIntParam*100);
            }
            else
            {
                this.mAbilityInfo.abilityPropertys.Clear();
            }
        }
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        int buffId = this.intParam;

        // Round end records whether the tracked buff is still present, which decides the next
        // round's grant.
        if (this.actor.GetBuffOverlay(buffId) > 0)
        {
            mHasABuff = true;
        }
        else
        {
            mHasABuff = false;
        }
        _performNode = null;
    }

    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        // When hurt with a successful roll and not holding the ability's buff, adds one stack of
        // the tracked buff while it is below protectMaxOverlay.
        if (this.IsProbability() && !this.actor.HasBuff(this.abilityInfo.buffId))
        {
            int buffId = this.intParam;
            int curOverlay = this.actor.GetBuffOverlay(buffId);
            BuffData bData = LoaderManager.Instance.GetConfigData<BuffData>(buffId);
            if (bData != null && curOverlay < (int)bData.protectMaxOverlay)
            {
                AddBuffNode cBuffNode = NodePool.GetNode<AddBuffNode>();
                cBuffNode.SetBuffInfo(actor, actor, buffId, 1);
                actor.tallyBook.AddBuffProperty(buffId, 1);
                _performNode = cBuffNode;
            }
        }
    }

    public override void ChangeScene()
    {
        this.mAbilityInfo.abilityPropertys.Clear();
    }
}
