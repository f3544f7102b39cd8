/*
 * Places a bomb through the PaveItemNode flow. CanPlace accepts an in-border tile exactly one step
 * up, down, left or right of the player that the stage reports as placeable. PlaceItem spawns the
 * bomb as a mob from the item's sprite and config id, charges MP in combat and removes the item
 * from the bag.
 */
using UnityEngine;

public class PaveBombNode : PaveItemNode
{

    protected override void PlaceItem(int _x, int _y)
    {
        EventGenerator.FireEvent(GeneratorType.ExecuteBehavior, SceneObjType.None);

        //放下炸弹
        PlayerStage.Instance.CreateMob(_x, _y, itemInfo.spriteName, itemInfo.configId);

        if (MainGame.Instance.isInCombat)
        {
            PlayerInfo.instance.mp -= itemInfo.costMp;
        }

        BagManager.GetInst().RemoveItemByConfigId(itemInfo.configId);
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

        // Diagonal tiles give a distance of 2 and are refused.
        if (xDistance + yDistance != 1)
        {
            return false;
        }


        if(!PlayerStage.Instance.CanPlace(_x, _y))
        {
            return false;
        }

        return true;
    }
}
