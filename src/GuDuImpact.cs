/*
 * Gives a PhysicalAttackRate bonus of intParam*100 while no Player or Slave is within range 1 of
 * the actor, and clears it otherwise. It reads the current neighbours once when activated, then
 * follows the actor's additionEnemyChange event until disabled.
 */
using System.Collections.Generic;

public class GuDuImpact : AbilityImpact {

    protected override void OnAbilityActive()
    {
        actor.additionEnemyChange += OnAdditionEnemyChange;
        OnAdditionEnemyChange(PlayerStage.Instance.GetAdditionEnemyChange(actor, 1, new SceneObjType[] { SceneObjType.Player, SceneObjType.Slave }));
    }

    protected override void OnAbilityDisable()
    {
        actor.additionEnemyChange -= OnAdditionEnemyChange;
        mAbilityInfo.abilityPropertys.Clear();
    }

	void OnAdditionEnemyChange(List<Actor> _actor)
    {
        if (_actor.Count == 0)
        {
            mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttackRate, intParam * 100);
        }
        else
        {
            mAbilityInfo.abilityPropertys.Clear();
        }
    }
}
