/*
 * Paves a tile next to the player through the PaveItemNode flow. If the tile has a layer 1 object,
 * that object is removed; when it is a PaveFloor it is replaced by a buff floor, and the tile map
 * is rebuilt. An empty tile gets a plain floor from the item's sprite. Every placement then
 * charges MP in combat and raises the PaveTile and floornum events.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class PaveTileNode : PaveItemNode
{
    protected override void PlaceItem(int _x, int _y)
    {
        // The layer 1 object decides between replacing an existing object and laying a new floor.
        SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(_x, _y, 1);

        if (sceneObj != null)
        {
            EventGenerator.FireEvent(GeneratorType.ExecuteBehavior, SceneObjType.None);
            PlayerStage.Instance.RemoveSceneObj(_x, _y, 1);

            if(sceneObj is PaveFloor)
            {
                PaveFloor floor = sceneObj as PaveFloor;

                // Uses the floor's Pave replacement sprite when one is configured and falls back
                // to Vent03. The floor's buffId carries over to the new buff floor.
                ReplaceSprite replace = floor.GetReplaceSprite(TileBehaviorType.Pave);
                if(replace != null)
                    PlayerStage.Instance.CreateBuffFloot(_x, _y, replace.spriteId, floor.buffId);
                else
                    PlayerStage.Instance.CreateBuffFloot(_x, _y, "Vent03", floor.buffId);
            }


            BagManager.GetInst().RemoveItemByConfigId(itemInfo.configId);

            // The tile map is rebuilt after the layer 1 object has changed.
            PlayerStage.tileMapMng.BuildMapTileMap();
        }
        else
        {
            EventGenerator.FireEvent(GeneratorType.ExecuteBehavior, SceneObjType.None);
            PlayerStage.Instance.CreateFloot(_x, _y, itemInfo.spriteName);

            BagManager.GetInst().RemoveItemByConfigId(itemInfo.configId);
        }

        if (MainGame.Instance.isInCombat)
        {
            PlayerInfo.instance.mp -= itemInfo.costMp;

            // useFloorCount grows only while in combat in a DungeonStage whose GetFloor returns 3.
            if (Stage.GetCurStageType() == StageType.DungeonStage && PlayerStage.Instance.GetFloor() == 3)
            {
                ++PlayerInfo.instance.useFloorCount;
            }

        }
       
        EventGenerator.FireEvent(GeneratorType.PaveTile, itemInfo.configId);
        EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.floornum, 1, AchievementUpdateType.add, 0);
    }

    protected override string GetAnimName()
    {
        return PlayerInfo.instance.throwAni;
    }

    protected override bool CanPlace(int _x, int _y)
    {
        if(PlayerStage.Instance.ExceedBorder(_x, _y))
        {
            return false;
        }

        Player player = PlayerStage.Instance.player;

        int xDistance = Mathf.Abs(_x - player.xPos);
        int yDistance = Mathf.Abs(_y - player.yPos);

        if (xDistance + yDistance != 1)
        {
            return false;
        }

        // A tile with any layer 3 object or an existing floor is refused.
        if(PlayerStage.Instance.GetSceneObj(_x, _y, 3) != null)
        {
            return false;
        }

        if (PlayerStage.Instance.HasFloor(_x, _y))
        {
            return false;
        }

        return true;
    }
}
