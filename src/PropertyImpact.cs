/// <summary>
/// Ability impact that overrides the activation and level-up hooks with empty bodies.
/// </summary>
public class PropertyImpact : AbilityImpact
{
    protected override void OnAbilityActive()
    {
    }
    protected override void OnAbilityLevelUp()
    {
    }
}
