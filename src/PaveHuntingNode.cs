/*
 * Lays a hunting trap on a tile next to the player through the PaveItemNode flow. Placement needs
 * an in-border, orthogonally adjacent tile that the stage allows. Nothing is built unless the item
 * has a sprite name.
 */
using UnityEngine;

public class PaveHuntingNode : PaveItemNode
{
    protected override void PlaceItem(int _x, int _y)
    {
        if (!string.IsNullOrEmpty(itemInfo.spriteName))
        {

            EventGenerator.FireEvent(GeneratorType.ExecuteBehavior, SceneObjType.None);
            
            // The layer 2 object is removed, the trap is created and MP is charged only when the
            // bag removal succeeds. Otherwise only the ExecuteBehavior event has fired.
            if (BagManager.GetInst().RemoveItemByConfigId(itemInfo.configId))
            {
                //消除地块
                PlayerStage.Instance.RemoveSceneObj(_x, _y, 2);

                //生成陷阱
                PlayerStage.Instance.CreateHunting(_x, _y, itemInfo.spriteName, itemInfo.configId);

                if (MainGame.Instance.isInCombat)
                {
                    PlayerInfo.instance.mp -= itemInfo.costMp;
                }
            }
        }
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

        return PlayerStage.Instance.CanPlace(_x, _y);
    }


}
