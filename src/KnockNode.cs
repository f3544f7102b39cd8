/*
 * Digs into a tile next to the player with a bag item, using the placing flow of PaveItemNode.
 * CanPlace limits targets to the four orthogonal neighbours that the tile map manager allows
 * knocking. PlaceItem consumes the item, charges MP in combat and lets the scene object react
 * according to its type. The weapon overrides swap the player's weapon for a shovel during the dig
 * animation.
 */
using UnityEngine;

public class KnockNode : PaveItemNode
{
    protected override string GetAnimName()
    {
        return "dig";
    }

    protected override bool CanPlace(int _x, int _y)
    {
        Player player = PlayerStage.Instance.player;

        // The Manhattan distance must be exactly 1. From (4,7), target (5,7) gives 1 and passes.
        // Target (5,8) gives 2 and the player's own tile gives 0, and both are rejected.
        int xDistance = Mathf.Abs(_x - player.xPos);
        int yDistance = Mathf.Abs(_y - player.yPos);

        if (xDistance + yDistance != 1)
        {
            return false;
        }

        return PlayerStage.tileMapMng.CanKnock(_x, _y);

    }

    protected override void PlaceItem(int _x, int _y)
    {
        EventGenerator.FireEvent(GeneratorType.ExecuteBehavior, SceneObjType.None);

        SceneObj sceneObj = PlayerStage.tileMapMng.GetKnockSceneObj(_x, _y);
        BagManager.GetInst().RemoveItemByConfigId(itemInfo.configId);

        if (MainGame.Instance.isInCombat)
        {
            PlayerInfo.instance.mp -= itemInfo.costMp;
        }

        // Pillar and Wall only count toward destroynum here. Floor, BuffFloor, Gravel and Fracture
        // call their own Knock first. Of those, the last three raise their achievement only when
        // Knock returns true.
        switch (sceneObj.sceneObjType)
        {
            case SceneObjType.Floor: 
            {
                (sceneObj as Floor).Knock();
                // After a floor is knocked, an Underground object on layer 0 at the same position
                // falls off.
                Underground under = PlayerStage.Instance.GetSceneObj(sceneObj.xPos, sceneObj.yPos, 0) as Underground;

                if (sceneObj != null && under != null)
                {
                    under.FallOff();
                }
            }
                break;

            case SceneObjType.BuffFloor:
            {
                if ((sceneObj as BuffFloor).Knock())
                {
                    EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.destroynum, 1, AchievementUpdateType.add, 0);
                }
            }
                break;

            case SceneObjType.Gravel:
                {
                if ((sceneObj as Gravel).Knock())
                {
                    EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.collect, 1, AchievementUpdateType.add, 0);

                    // The extra caijikuangdi count is raised only when GetFloor returns 5.
                    if (5 == PlayerStage.Instance.GetFloor())
                    {
                        EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.caijikuangdi, 1, AchievementUpdateType.add, 0);
                    }

                }
                }
                break;

            case SceneObjType.Fracture:
            {
                if ((sceneObj as Fracture).Knock())
                {
                    EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.destroynum, 1, AchievementUpdateType.add, 0);
                }
            }
                break;

            case SceneObjType.Pillar:
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.destroynum, 1, AchievementUpdateType.add, 0);
                break;

            case SceneObjType.Wall:
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.destroynum, 1, AchievementUpdateType.add, 0);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Runs when the animation ends: the base restores the weapon, and the shovel is then hidden.
    /// </summary>
    protected override void ShowWeapon()
    {
        base.ShowWeapon();

        Player player = PlayerStage.Instance.player;
        if (player != null)
        {
            player.HideShovel();
        }
    }

    /// <summary>
    /// Runs before the dig animation: the base hides the weapon, and the shovel is shown in its
    /// place.
    /// </summary>
    protected override void HideWeapon()
    {
        base.HideWeapon();

        Player player = PlayerStage.Instance.player;
        if (player != null)
        {
            player.ShowShovel();
        }
    }
}
