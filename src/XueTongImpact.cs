/*
 * OnHurt moves the full physical damage of a hit onto one unit within intParam of the owner. The
 * chosen unit is neither the owner nor the attacker, and units are not filtered by side. Each
 * redirect can also add a Critical stack into mAbilityInfo.abilityPropertys. mAddCount and mHasAdd
 * schedule when those stacks are wiped: the next OnEnterRound resets the count and flags a wipe,
 * and the following OnExitRound clears the properties.
 */
using System;
using UnityEngine;

/// <summary>
/// Passes physical damage taken on to one random nearby unit, and can stack a Critical property that
/// lasts until a later round boundary.
/// </summary>
public class XueTongImpact : AbilityImpact
{
    /// <summary>
    /// mAddCount counts Critical stacks since the last reset; mHasAdd marks that OnExitRound must
    /// clear the properties.
    /// </summary>
    ProtectInt mAddCount = 0;
    ProtectInt mHasAdd = 0;
    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        // Trace: two stacks in round 1 leave mAddCount 2. Round 2's OnEnterRound sets mAddCount 0
        // and mHasAdd 1, and round 2's OnExitRound then clears the bonus.
        if (mAddCount > 0)
        {
            mAddCount = 0;
            mHasAdd = 1;
        }
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
        if (mHasAdd > 0)
        {
            // Clear removes every entry in abilityPropertys, not only the Critical ones added by
            // OnHurt.
            mAbilityInfo.abilityPropertys.Clear();
            mHasAdd = 0;
        }
    }

    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (_attacker != null && _damagValue.physicalDamage > 0 && IsProbability())
        {
            var enemyList = PlayerStage.Instance.GetSceneActorByRange(actor.tallyBook.curXpos, actor.tallyBook.curYpos, intParam, (_a) => !_a.tallyBook.isDeath && actor != _a && _attacker != _a);
            // With no candidate unit, the damage is neither redirected nor zeroed.
            if(enemyList.Count > 0)
            {
                var parallelNode = NodePool.GetNode<ParallelNode>();
                _performNode = parallelNode;
                var performNode = enemyList[UnityEngine.Random.Range(0, enemyList.Count)].PerformHp(-_damagValue.physicalDamage, Color.white, HurtText.MoveType.Middle, 30);
                parallelNode.AddNode(performNode);
                // Each stack adds upIntParam * 100 to Critical, up to upCountParam stacks between
                // resets.
                if (upIntParam > 0 && mAddCount < upCountParam)
                {
                    mAddCount++;
                    mAbilityInfo.abilityPropertys.AddAttributeValue((int)PropertyType.Critical, upIntParam * 100);
                }
                // The owner's physical damage is zeroed only after it has been applied to the
                // chosen unit; other damage elements are left as they are.
                _damagValue.physicalDamage = 0;
            }
        }
    }
    public override void ChangeScene()
    {
        // Properties are wiped on a scene change, but mAddCount and mHasAdd keep their values.
        mAbilityInfo.abilityPropertys.Clear();
    }
}
