/// <summary>
/// While active, listens to every coordinate change from TileMapManager. When the moving object is
/// the player in a dungeon stage, it may call Utils.HarvestExplore with intParam. The chance roll
/// comes first, then GameUtils.CanFootprint. Last, the layer-1 object at the player's position must
/// be Floor and not yet walked through.
/// </summary>
public class MaoXianJiaImpact : AbilityImpact {

    protected override void OnAbilityActive()
    {
        TileMapManager.sceneObjCoordinateChange += OnPlayerCordinateChange;
    }

    protected override void OnAbilityDisable()
    {
        TileMapManager.sceneObjCoordinateChange -= OnPlayerCordinateChange;
    }

    protected void OnPlayerCordinateChange(SceneObj _obj, int _x, int _y)
    {
        if (_obj.sceneObjType == SceneObjType.Player && Stage.GetCurStageType() == StageType.DungeonStage)
        {
            if (!IsProbability())
            {
                return;
            }

            if (!GameUtils.CanFootprint())
            {
                return;
            }
            // Reads the stage player's position, not the _x and _y sent with the event.
            SceneObj obj1 = PlayerStage.Instance.GetSceneObj(PlayerStage.Instance.player.xPos, PlayerStage.Instance.player.yPos, 1);
            if (obj1 != null && obj1.sceneObjType == SceneObjType.Floor)
            {
                if (!PlayerStage.Instance.HasWalkThrough(PlayerStage.Instance.player.xPos, PlayerStage.Instance.player.yPos))
                {
                    Utils.HarvestExplore(intParam);
                }
            }
        }
    }
}
