/*
 * At round end, once the buff with id intParam has countParam stacks or more, arms the onceT
 * flamethrowers on the eight tiles straight ahead of the actor, then removes that buff.
 */
using UnityEngine;

/// <summary>
/// 技能效果：燃烧喷火
/// </summary>
public class PenhuoThreeImapct : AbilityImpact
{
    public override void OnExitRound(out PerformNode _performNode)
    {
        BuffImpact buffImpact = actor.FindBuffImpact(intParam);
        if (buffImpact != null && buffImpact.overlayCount >= countParam)
        {
            for (int i = 1; i <= 8; i++)
            {
                // Steps 1 to 8 along the facing direction; for a facing with dX 1, that reaches
                // columns +1 through +8.
                int dirX = actor.tallyBook.curXpos + FindPath.dX[(int)actor.moveDir] * i;
                int dirY = actor.tallyBook.curYpos + FindPath.dY[(int)actor.moveDir] * i;
                SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(dirX, dirY, 1, SceneObjType.Flamethrower);
                if (sceneObj != null)
                {
                    Flamethrower flamethrower = sceneObj as Flamethrower;
                    if (flamethrower.flameType == FlameType.onceT)
                    {
                        flamethrower.specID = maxIntParam;
                        flamethrower.count = roundParam;
                        // Packs the buff id and rateParam into one value, so buff id 12 with
                        // rateParam 50 gives 1200050.
                        flamethrower.damage = abilityInfo.buffId * 100000 + rateParam;
                        flamethrower.hasActivate = true;
                    }
                }
            }
            actor.RemoveBuff(buffImpact);
        }
        _performNode = null;
    }
}
