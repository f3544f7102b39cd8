/*
 * A gravel tile that breaks when knocked, or turns into another tile when dissolved by fire. Knock
 * drops the item from sceneObjData.relevanceID only when the gravel has no fire-dissolve form. It
 * plays a reward sound for a positive relevanceID and a crash sound otherwise, then destroys
 * itself. Dissolve swaps it for its fire-dissolve sprite, keeping relevanceID, and two frames
 * later dissolves the layer-1 Floor on the same coordinate.
 */
using UnityEngine;

public class Gravel : TileAssembly
{
    /// <summary>
    /// Does not call base.OnInit.
    /// </summary>
    protected override void OnInit()
    {

    }

    /// <summary>
    /// True when the gravel has no fire-dissolve form.
    /// </summary>
    public bool HasNoDissolve()
    {
        return GetReplaceSprite(TileBehaviorType.FireDissolve) == null;
    }

    public bool Knock()
    {
        if (this.sceneObjData != null)
        {
            if (GetReplaceSprite(TileBehaviorType.FireDissolve) == null)
            {
                // Drops a single item, at the gravel's world position.
                DropItemCtrl.StartDropItem(sceneObjData.relevanceID, position, 1);
            }
            if (sceneObjData.relevanceID > 0)
            {
                AudioSourceManager.Instance.PlaySound("reward");
            }
            else
            {
                AudioSourceManager.Instance.PlaySound("floorcrash");
            }
        }
        DestroyOneself();
        return true;
    }

    public void Dissolve()
    {
        ToDissolve();
    }

    void ToDissolve()
    {
        var replace = GetReplaceSprite(TileBehaviorType.FireDissolve);
        if (replace != null)
        {
            // Only relevanceID is copied into the new data.
            SenenObjData senenObjData = new SenenObjData(sceneObjData.relevanceID);
            TileData tileData = new TileData(layer, xPos, yPos, replace.spriteId, senenObjData);
            DestroyOneself();
            PlayerStage.tileMapMng.CreateSceneObj(tileData);    //创建地裂
            // Deferred two frames. The layer-1 object at this coordinate is dissolved only if it
            // is a Floor.
            TimerManager.StartFramer(2, TimeMode.Once,
                () =>
                {
                    Floor floor = PlayerStage.tileMapMng.GetSceneObj(1, xPos, yPos) as Floor;
                    if (floor != null)
                    {
                        floor.Dissolve();
                    }
                }
            );
        }
    }
}
