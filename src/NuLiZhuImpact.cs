/*
 * Gives the actor physical attack equal to intParam for each mob found in the square of tiles
 * within range, written into the ability's property set. The count is redone one frame after
 * activation, whenever a mob's coordinates change and whenever a mob dies. Disabling removes both
 * subscriptions but leaves the last value in place.
 */
using System;
using UnityEngine;
/// <summary>
/// 怒力
/// </summary>
public class NuLiZhuImpact : AbilityImpact
{
    EventListener eventListener = new EventListener();
    public int range
    {
        get
        {
            if (abilityInfo.abilityRankData != null)
            {
                return abilityInfo.abilityRankData.range;
            }
            return 0;
        }
    }

    protected override void OnAbilityActive()
    {
        TileMapManager.sceneObjCoordinateChange += PlayerCoordinateChange;
        eventListener.RegisterEvent(GeneratorType.ActorDeath, ActorDeath);
        TimerManager.StartFramer(1, TimeMode.Once, () =>
        {
            Refresh();
        });
       
    }

    protected override void OnAbilityDisable()
    {
        eventListener.UnRegisterAll();
        TileMapManager.sceneObjCoordinateChange -= PlayerCoordinateChange;
    }

    void PlayerCoordinateChange(SceneObj _sceneobj, int _lastX, int _lastY)
    {
        if (_sceneobj.sceneObjType == SceneObjType.Mob)
        {
            Refresh();
        }
    }

    protected void Refresh()
    {
        int attackValue = 0;
        // Example: range 1 scans nine tiles; three mobs with intParam 5 give 15 attack, and each
        // refresh overwrites the value rather than adding to it.
        for (int i = actor.xPos - range; i <= actor.xPos + range; i++)
        {
            for (int j = actor.yPos - range; j <= actor.yPos + range; j++)
            {
                if (PlayerStage.Instance.GetSceneObj(i, j, (int)TileMapLayer.Obscured, SceneObjType.Mob) != null)
                {
                    attackValue += intParam;
                }
            }
        }
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttack, attackValue);
    }

    void ActorDeath(EventArgs _e)
    {
        EventArgs<Actor> t = _e as EventArgs<Actor>;
        if (t != null)
        {
            if (t.param1.sceneObjType == SceneObjType.Mob)
            {
                Refresh();
            }
        }
    }
}
