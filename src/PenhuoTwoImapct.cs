/*
 * Uses the same stack check as PenhuoThreeImapct, but arms every once-type flamethrower in the
 * scene, setting its specID to 0, and then removes the buff.
 */
using UnityEngine;

/// <summary>
/// 技能效果：燃烧喷火
/// </summary>
public class PenhuoTwoImapct : AbilityImpact
{
    public override void OnExitRound(out PerformNode _performNode)
    {
        BuffImpact buffImpact = actor.FindBuffImpact(intParam);
        if (buffImpact != null && buffImpact.overlayCount >= countParam)
        {
            PlayerStage.Instance.GetSceneObjs(SceneObjType.Flamethrower, (obj) => {
                Flamethrower flamethrower = obj as Flamethrower;
                if (flamethrower.flameType == FlameType.once)
                {
                    flamethrower.specID = 0;
                    flamethrower.count = roundParam;
                    // Packs the buff id and rateParam the same way, as buffId * 100000 +
                    // rateParam.
                    flamethrower.damage = abilityInfo.buffId * 100000 + rateParam;
                    flamethrower.hasActivate = true;
                }
            });
            actor.RemoveBuff(buffImpact);
        }
        _performNode = null;
    }
}
