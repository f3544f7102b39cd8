/*
 * Grants PhysicalAttack and Critical bonuses while exactly one Mob is within range 1 of the actor,
 * and clears them for zero mobs or several. The neighbour list is read on activation and on
 * level-up, so new parameter values apply at once. After that it is tracked through
 * additionEnemyChange.
 */
using System.Collections.Generic;

public class GuLiImpact : AbilityImpact {

    protected override void OnAbilityActive()
    {
        actor.additionEnemyChange += OnAdditionEnemyChange;
        OnAdditionEnemyChange(PlayerStage.Instance.GetAdditionEnemyChange(actor, 1, new SceneObjType[] { SceneObjType.Mob }));
    }

    protected override void OnAbilityDisable()
    {
        actor.additionEnemyChange -= OnAdditionEnemyChange;
        mAbilityInfo.abilityPropertys.Clear();
    }

	protected override void OnAbilityLevelUp()
	{
        OnAdditionEnemyChange(PlayerStage.Instance.GetAdditionEnemyChange(actor, 1, new SceneObjType[] { SceneObjType.Mob }));
    }

	void OnAdditionEnemyChange(List<Actor> _actor)
    {
        // With two adjacent mobs the actor no longer counts as alone, so the bonus is removed.
        if (_actor.Count == 1)
        {
            mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttack, intParam);
            mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Critical, upIntParam * 100);
        }
        else
        {
            mAbilityInfo.abilityPropertys.Clear();
        }
    }

    public override void ChangeScene()
    {
        mAbilityInfo.abilityPropertys.Clear();
    }
}
