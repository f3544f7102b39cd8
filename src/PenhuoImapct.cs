/*
 * Switches on every looping flamethrower once the mob's hp falls to a threshold. Activation
 * subscribes to mob attribute events unless the mob's intParam4 flag shows the effect has already
 * fired, and disabling removes all subscriptions. The handler sets the flag to 1 before it
 * configures the flamethrowers, so the effect fires once per mob.
 */
using UnityEngine;

/// <summary>
/// 技能效果：喷火
/// </summary>
public class PenhuoImapct : AbilityImpact
{
    /// <summary>
    /// 技能激活
    /// </summary>
    protected override void OnAbilityActive()
    {
        if (actor.sceneObjDynamic.intParam4 == 0)
        {
            eventListener.RegisterEvent(GeneratorType.MobAttribute, OnMobAttribute);
        }
    }

    /// <summary>
    /// 技能关闭
    /// </summary>
    protected override void OnAbilityDisable()
    {
        eventListener.UnRegisterAll();
    }

    private void OnMobAttribute(System.EventArgs _e)
    {
        if (actor.sceneObjDynamic.intParam4 == 1)
        {
            return;
        }
        var e = _e as EventArgs<MobInfo, PropertyValueParam>;
        // Events for other mobs are ignored by comparing the event's MobInfo with this actor's.
        if (e == null || e.param1 != actor.actorInfo)
        {
            return;
        }
        PropertyName propertyName = e.param2.propertyName;
        // Example: rateParam 30 fires when hp/maxHp drops to 0.30 or lower.
        if (propertyName == PropertyName.Hp && e.param1.hp / (float)e.param1.maxHp <= rateParam / 100.0f)
        {
            actor.sceneObjDynamic.intParam4 = (ProtectInt)1;
            PlayerStage.Instance.GetSceneObjs(SceneObjType.Flamethrower, (obj) => {
                Flamethrower flamethrower = obj as Flamethrower;
                if(flamethrower.flameType == FlameType.loop)
                {
                    flamethrower.count = countParam;
                    flamethrower.damage = intParam;
                    flamethrower.hasActivate = true;
                    flamethrower.sceneObjDynamic.intParam = (ProtectInt)0;
                }
            });
        }
    }

    private EventListener eventListener = new EventListener();
}
