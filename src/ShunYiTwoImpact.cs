//瞬移
public class ShunYiTwoImpact : AbilityImpact
{
    /// <summary>
    /// On attacking with a successful roll, teleports the actor to a random open floor tile within
    /// intParam on each axis of its position.
    /// </summary>
    public override void OnAttack(Actor _hurter, out PerformNode _performNode)
    {
        _performNode = null;
        if (this.IsProbability())
        {
            // A tile qualifies when it is not the actor's own, has nothing on the obscured layer
            // and has a floor object; radius 1 checks 8 tiles.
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

            // With no candidate tile nothing moves and no node is returned.
            if (unitList.Count > 0)
            {
                int rand = UnityEngine.Random.Range(0, unitList.Count);
                ShunYiNode node = NodePool.GetNode<ShunYiNode>();
                node.SetActor(actor, unitList[rand].x, unitList[rand].y);
                // The tally-book position changes before the node plays, and UpdataWalkable
                // follows so walkability matches the new tile.
                actor.tallyBook.curXpos = unitList[rand].x;
                actor.tallyBook.curYpos = unitList[rand].y;
                actor.tallyBook.UpdataWalkable();
                _performNode = node;
            }
        }
    }
}
