//瞬移
public class ShunYiImpact : AbilityImpact
{
    /// <summary>
    /// Set by a successful roll in OnHurt and consumed by the next OnBehaviorAI call, so several
    /// hits before the actor acts still give one move.
    /// </summary>
    private bool mbShunYi = false;
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (this.IsProbability())
        {
            this.mbShunYi = true;
        }
    }

    public override void OnBehaviorAI(out PerformNode _performNode, out bool _behaviorAI)
    {
        _performNode = null;
        if (this.mbShunYi)
        {
            // Cleared before the search, so a search that finds no tile is not retried on the next
            // call.
            this.mbShunYi = false;

            // Candidates are the square of radius intParam around the actor, minus its own tile,
            // that have nothing on the obscured layer and do have a floor object; intParam 2
            // checks 24 tiles.
            var unitList = new System.Collections.Generic.List<XyNode>();
            for (int i = -this.intParam; i <= this.intParam; i++)//宽度
            {
                for (int j = -this.intParam; j <= this.intParam; j++)//长度
                {
                    if (i == 0 && j == 0)
                    {
                        continue;
                    }

                    int xpos = actor.tallyBook.curXpos + i;
                    int ypos = actor.tallyBook.curYpos + j;
                    if (null == PlayerStage.tileMapMng.GetRealSceneObj((int)TileMapLayer.Obscured, xpos, ypos)
                        && null != PlayerStage.tileMapMng.GetRealSceneObj((int)SceneObjType.Floor, xpos, ypos))
                    {
                        unitList.Add(new XyNode(xpos, ypos));
                    }
                }
            }

            if (unitList.Count > 0)
            {
                // _behaviorAI is true only when a teleport actually happens.
                _behaviorAI = true;
                int rand = UnityEngine.Random.Range(0, unitList.Count);
                ShunYiNode node = NodePool.GetNode<ShunYiNode>();
                node.SetActor(actor, unitList[rand].x, unitList[rand].y);
                // The position is written to the tally book at once and walkability refreshed for
                // the new tile, while the ShunYiNode plays the move.
                actor.tallyBook.curXpos = unitList[rand].x;
                actor.tallyBook.curYpos = unitList[rand].y;
                actor.tallyBook.UpdataWalkable();
                _performNode = node;
            }
            else
            {
                _behaviorAI = false;
            }

        }
        else
        {
            _behaviorAI = false;
        }
    }
}
