/*
 * Changes a mob's attack form while it stands on a buff floor of a chosen element. At each round
 * start, roundParam picks the element. On a matching floor, the mob takes countParam as its attack
 * type, rateParam as its attack range and the base properties from intParam. In every other case
 * these are reset to None, 0 and the stored base properties.
 */
using UnityEngine;

/// <summary>
/// 技能效果：形态
/// </summary>
public class XingTaiImapct : AbilityImpact
{
    /// <summary>
    /// 回合开始
    /// </summary>
    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        Mob mob = actor as Mob;
        if (mob != null)
        {
            SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(actor.xPos, actor.yPos, 1);
            if (sceneObj != null && sceneObj.sceneObjType == SceneObjType.BuffFloor)
            {
                BuffFloor buffFloor = sceneObj as BuffFloor;
                if (buffFloor != null)
                {
                    SceneObjType sceneObjType = SceneObjType.None;
                    // roundParam 0 to 4 maps to Magma, Poison, Water, Thunder and YuanSu; any
                    // other value leaves None.
                    switch (roundParam)
                    {
                        case 0:
                            sceneObjType = SceneObjType.Magma;
                            break;
                        case 1:
                            sceneObjType = SceneObjType.Poison;
                            break;
                        case 2:
                            sceneObjType = SceneObjType.Water;
                            break;
                        case 3:
                            sceneObjType = SceneObjType.Thunder;
                            break;
                        case 4:
                            sceneObjType = SceneObjType.YuanSu;
                            break;
                    }
                    // When roundParam is not mapped, this check passes only for a floor whose
                    // WellLidType is None.
                    if (buffFloor.WellLidType == sceneObjType)
                    {
                        mob.mobInfo.curstomAttackType = (AttackType)countParam;
                        mob.mobInfo.curstomAttackRange = rateParam;
                        mob.mobInfo.SetBaseProperty(intParam);
                        // Returning here skips the reset below, so the form lasts as long as the
                        // floor keeps matching.
                        return;
                    }
                }
            }
            mob.mobInfo.curstomAttackType = AttackType.None;
            mob.mobInfo.curstomAttackRange = 0;
            mob.mobInfo.ResetToBaseProperty();
        }
    }
}
