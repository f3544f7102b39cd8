/// <summary>
/// Grants PhysicalDefense and four elemental defense rates while the actor is stunned. OnStunning
/// applies them through PerformStunning, and OnEndStunning or a scene change clears them.
/// </summary>
public class WanQiangImpact : AbilityImpact {

    public override void PerformStunning() {
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalDefense, intParam);
        // upIntParam 15 sets each of the four rates to 1500.
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.FireDefenseRate, upIntParam * 100);
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.ThunderDefenseRate, upIntParam * 100);
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PoisonDefenseRate, upIntParam * 100);
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.IceDefenseRate, upIntParam * 100);
    }

    public override void OnStunning()
    {
        PerformStunning();
    }

    public override void OnEndStunning()
    {
        mAbilityInfo.abilityPropertys.Clear();
    }

    public override void ChangeScene()
    {
        mAbilityInfo.abilityPropertys.Clear();        
    }
}
