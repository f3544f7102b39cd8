/*
 * Places a turret on a tile next to the player through the PaveItemNode flow, charging MP in
 * combat and removing the item from the bag. CanPlace needs an in-border, orthogonally adjacent
 * tile that the stage allows.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class PaveTurretNode : PaveItemNode
{
    protected override void PlaceItem(int _x, int _y)
    {
        EventGenerator.FireEvent(GeneratorType.ExecuteBehavior, SceneObjType.None);

        //放下炮台
        Player player = PlayerStage.Instance.player;
        // The turret takes player.moveDir as it stands when the animation callback fires, after
        // FaceToObj has turned the player toward the chosen tile.
        PlayerStage.Instance.CreateTurret(_x, _y, itemInfo.spriteName, player.moveDir);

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

        if (xDistance + yDistance != 1)
        {
            return false;
        }

        return PlayerStage.Instance.CanPlace(_x, _y);
    }
}
