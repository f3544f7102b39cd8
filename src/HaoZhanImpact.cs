/*
 * Scales PhysicalDefense and Dodge with the number of Mobs within range 1 of the actor, and clears
 * both when there are none. On activation the event subscription starts at once, but the first
 * count is put off by one frame through TimerManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class HaoZhanImpact : AbilityImpact {

	protected override void OnAbilityActive()
	{
		actor.additionEnemyChange += OnAdditionEnemyChange;
		TimerManager.StartFramer(1, TimeMode.Once, delegate () {
			OnAdditionEnemyChange(PlayerStage.Instance.GetAdditionEnemyChange(actor, 1, new SceneObjType[] { SceneObjType.Mob }));
		});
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
		if (_actor.Count > 0)
		{
			// Three adjacent mobs with intParam 5 give 15 defense. Dodge stops growing after three
			// mobs, so five mobs give the same Dodge as three.
			mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalDefense, intParam * _actor.Count);
			mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Dodge, upIntParam * 100 * Mathf.Min(3, _actor.Count));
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
