/*
 * At round start, counts the Floor objects that GetSceneObjByRange reports around the owner
 * (called with 1 and intParam), excluding the owner's own tile. If fewer than countParam are
 * found, one stack of the ability's buff is added.
 */
using UnityEngine;

public class JueDuiHeiAnImpact : AbilityImpact
{
    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        var count = 0;
        var xPos = actor.tallyBook.curXpos;
        var yPos = actor.tallyBook.curYpos;
        PlayerStage.Instance.GetSceneObjByRange(xPos, yPos, 1, intParam, delegate(SceneObj _obj)
        {
            if (_obj.sceneObjType == SceneObjType.Floor)
            {
                // The search is centred on tallyBook.curXpos/curYpos, but the tile excluded here
                // is the one at actor.xPos/yPos.
                if (_obj.xPos != actor.xPos || _obj.yPos != actor.yPos)
                {
                    count++;
                }
            }
        });
        if (count < countParam)
        {
            actor.AddBuff(null, abilityInfo.buffId, null, 1);
        }
    }
}
