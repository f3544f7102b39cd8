/*
 * Lets the actor survive death in combat by drawing a number from 1 to intParam. A number not yet
 * in the shared PlayerInfo.buMieNumList saves the actor once. A repeated number sets mHasCauseDie,
 * which stops all further saves until resurrection or a scene change outside combat. A save adds
 * the buff, queues a BuMieDeathNode, sets HP to countParam percent of max and grants KangBao.
 */
using UnityEngine;

public class BuMieImpact : AbilityImpact {

    private bool mHasCauseDie = false;

    protected override void OnAbilityActive()
    {
    }

    protected override void OnAbilityDisable()
    {
        abilityInfo.abilityPropertys.Clear();
    }

    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        if (PlayerStage.Instance.combat && !mHasCauseDie)
        {
            // The int overload of Random.Range excludes its maximum, so with intParam 4 the draw
            // is 1 to 4.
            int curNum = Random.Range(0,intParam) + 1;
            if (!PlayerInfo.instance.buMieNumList.Contains(curNum))
            {
                PlayerInfo.instance.buMieNumList.Add(curNum);
                actor.AddBuff(actor, mAbilityInfo.buffId);

                BuMieDeathNode node = NodePool.GetNode<BuMieDeathNode>();
                node.SetActor(actor);
                _performNode = node;

                // maxHp 250 and countParam 10 give 25. Any result below 1 is raised to 1, so a
                // save never leaves the actor at zero HP.
                int addHp = Mathf.Max(1, actor.maxHp * countParam / 100);
                actor.tallyBook.curHp = addHp;
                abilityInfo.abilityPropertys.SetAttributeValue(PropertyType.KangBao, rateParam * 100);
            }
            else
            {
                mHasCauseDie = true;
            }
        }
    }


    public bool IsEffectUpState(Actor _targter)
    {
        if (upIntParam == 0 || _targter == null)
        {
            return false;
        }
        // No chance is rolled once the target's overlay of the buff reaches the number of saves
        // recorded so far.
        if (_targter.GetBuffOverlay(mAbilityInfo.buffId) >=PlayerInfo.instance.buMieNumList.Count)
        {
            return false;
        }
        return Random.Range(0, 100) < upIntParam;
    }

    public override void OnResurgence()
    {
        abilityInfo.abilityPropertys.Clear();
        PlayerInfo.instance.buMieNumList.Clear();
        BuffImpact impact = actor.FindBuffImpact(mAbilityInfo.buffId);
        if (impact != null)
        {
            actor.RemoveBuff(impact);
        }
        mHasCauseDie = false;
    }

    public override void ChangeScene()
    {
        if (!PlayerStage.Instance.combat)
        {
            mHasCauseDie = false;
            abilityInfo.abilityPropertys.Clear();
            PlayerInfo.instance.buMieNumList.Clear();
        }
    }
}
