//黑暗爆炸
public class HeiAnBaoZhaImpact : AbilityImpact
{
    /// <summary>
    /// Tiles marked as obstacles by explosions since the last round end, kept so OnExitRound can
    /// unmark them.
    /// </summary>
    private System.Collections.Generic.List<XyNode> mListNode = new System.Collections.Generic.List<XyNode>();
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (_hurter!=null && this.IsProbability())
        {
            System.Collections.Generic.List<SceneObj> listObj = new System.Collections.Generic.List<SceneObj>();
            // Scans around the struck actor, with arguments 1 and intParam, for floor tiles that
            // can break and have nothing on the obscured layer.
            PlayerStage.Instance.GetSceneObjByRange(_hurter.tallyBook.curXpos, _hurter.tallyBook.curYpos, 1, this.intParam, (a) =>
            {
                if(a.sceneObjType == SceneObjType.Floor)
                {
                    if (PlayerStage.tileMapMng.GetRealSceneObj((int)TileMapLayer.Obscured, a.xPos, a.yPos) == null)
                    {
                        if ((a as Floor).canbreak)
                        {
                            listObj.Add(a);
                        }
                    }
                } 
            });
            if(listObj.Count > 0)
            {
                // One candidate is chosen uniformly; integer Range excludes its upper bound, so
                // the index stays inside the list.
                int rand = UnityEngine.Random.Range(0, listObj.Count);
                SceneObjExplodeNode node = NodePool.GetNode<SceneObjExplodeNode>();
                node.SetSceneObj(listObj[rand].xPos,listObj[rand].yPos);
                _performNode = node;
                //标记障碍
                PlayerStage.tileMapMng.SetObstacle(listObj[rand].xPos, listObj[rand].yPos, true);
                mListNode.Add( new XyNode(listObj[rand].xPos, listObj[rand].yPos));
            }
        }
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
        //标记回复
        for (int i = 0; i < mListNode.Count; i++)
        {
            PlayerStage.tileMapMng.SetObstacle(mListNode[i].x, mListNode[i].y, false);
        }

        mListNode.Clear();
    }
}
