/*
 * Town stage on top of PlayerStage that routes input through a TownInputListener. On maps with a
 * damnation value, it hurts the player for each step onto floor or fracture tiles. Scene init
 * creates the listener and, on such maps, subscribes to the player's coordinate changes.
 * OnResetScene shuts the listener down and OnDestroyStage unsubscribes. The public action methods
 * forward to the listener when it exists. Damage accumulates in PlayerInfo.damnationHurt. When HP
 * falls to 1 or below, the player is held at 1 and moved to another scene after a confirm dialog.
 */
using System;
using UnityEngine;

public class TownStage : PlayerStage
{
    private TownInputListener townInputListener;
    protected override void OnBuildScene(Action _complete)
    {
        base.OnBuildScene(_complete);

        StageParam param = stageArgs as StageParam;
        // Resets when there are no StageParam args, or on a non-start entry whose townTileMapName
        // differs from this map; otherwise both values carry over. damnationHurt is cleared only
        // when this map has no damnation value.
        if (param == null ||
            (!param.gameStart && param.townTileMapName != tileMapName))
        {
            if(GameUtils.GetDamnationSceneMap(tileMapName) <= 0){
                PlayerInfo.instance.damnationHurt = 0;
            }
            PlayerInfo.instance.mobAddBuffList.Clear();
        }
    }

    protected override void OnInitScene(Action _complete)
    {
        PlayerInfo.instance.OnBackTown();
        townInputListener = new TownInputListener(player);
        townInputListener.tileMapMng = tileMapMng;
        base.OnInitScene(_complete);
        // Checks HP at once, so a player arriving with 1 HP or less on a damnation map is caught
        // before moving.
        if(GameUtils.GetDamnationSceneMap(tileMapName) > 0){
            PlayerStage.Instance.player.coordinateChange += OnPlayerCordinateChange;
            OnDamnationDie();
        }
    }

    protected override void OnDestroyStage(bool _restart, Action _complete)
    {
        // Uses the same condition as the subscription in OnInitScene, so the handler is detached
        // from the player before the stage goes.
        if(GameUtils.GetDamnationSceneMap(tileMapName) > 0){
            PlayerStage.Instance.player.coordinateChange -= OnPlayerCordinateChange;
        }
        HurtTextCtrl.Clear();
        base.OnDestroyStage(_restart, _complete);
    }
    /// <summary>
    /// Called by Stage.ChangeStage before teardown. The listener is shut down, but the field keeps
    /// the reference.
    /// </summary>
    protected override bool OnResetScene()
    {
        base.OnResetScene();
        AudioSourceManager.Instance.TurnOff();
        if (townInputListener != null)
        {
            townInputListener.OnDestroy();
        }
        return true;
    }

    protected override void OnRunUpdate()
    {
        base.OnRunUpdate();
        HurtTextCtrl.Update();
        if (townInputListener != null)
        {
            townInputListener.Update();
        }
    }

    public void UseItem(ItemInfo _itemInfo)
    {
        if (townInputListener != null)
        {
            townInputListener.UseItem(_itemInfo);
        }
    }

    void OnDrawGizmos()
    {
        if (tileMapMng != null)
        {
            tileMapMng.OnDrawGizmos();
        }
    }

    public override void DropToScene(string _sceneName)
    {
        if (townInputListener != null)
        {
            townInputListener.DropToScene(_sceneName);
        }
    }

    public override void SitToCar(Carrying _carrying)
    {
        if (townInputListener != null)
        {
            townInputListener.OnInteractiveCarring(_carrying);
        }
    }

    public override void StopThingNode(bool _stop)
    {
        if (townInputListener != null)
        {
            townInputListener.thingNode.lockThing = _stop;
        }
    }

    protected void OnPlayerCordinateChange(SceneObj _obj,int _x,int _y){
        // Only floor and fracture objects at the player's current coordinates hurt. The handler's
        // own arguments are not used.
        SceneObj curPosObj = GetSceneObj(player.xPos,player.yPos,1);
        if(curPosObj != null){
            if(curPosObj.sceneObjType == SceneObjType.Floor ||
                curPosObj.sceneObjType == SceneObjType.Fracture){
                // The map value is added on every hurting step, so damage grows: with a value of
                // 5, successive steps deal 5, 10 and 15.
                PlayerInfo.instance.damnationHurt += GameUtils.GetDamnationSceneMap(tileMapName);
                var per = Math.Max(15,10 - StoryManager.GetInst().evilValue);
                // Random.Range with ints excludes 100, so the roll is 0 to 99, and the gold light
                // hits when it falls below per.
                bool showGoldLight = UnityEngine.Random.Range(0,100) < per;
                player.ShowEffect (ActorPlace.bottom,showGoldLight ? "lightning_falling_gold" : "lightning_falling");
                AudioSourceManager.Instance.PlaySound("wallcrash14",false);
                int hurt = (int)PlayerInfo.instance.damnationHurt;
                if(showGoldLight){
                    hurt *= 2;
                }
                // A reduction percent cuts the damage, with a floor of 1. Example: hurt 10,
                // doubled by gold light to 20, with a reduction of 25 gives 20 * 75 / 100 = 15.
                int reduceProportion = PlayerInfo.instance.GetParam(SpecPropertyType.damnationHurt,SpecPropertyParamType.intParam);
                if(reduceProportion > 0)
                {
                    hurt = Mathf.Max(1,hurt * (100 - reduceProportion) / 100);
                }
                UIManager.Instance.OpenWindow<ResourcesAchieveWindow>(false).ShowAchieve("",LanguageManager.Instance.GetLanguage(showGoldLight ? 884 : 883),-hurt);
                PlayerInfo.instance.hp -= hurt;
                OnDamnationDie();
            }
        }
    }

    protected void OnDamnationDie(){
        // Movement stops and thing nodes stay locked until the dialog is confirmed. Then they
        // unlock and PlayerStage.ChangeStage moves the player.
        if(PlayerInfo.instance.hp <= 1)
        {
            player.StopMove();
            StopThingNode(true);
            PlayerInfo.instance.hp = 1;
            GameNotice.ShowConfrimWindow(197,(object args)=>{
                StopThingNode(false);
                PlayerStage.ChangeStage("scene6",new StageParam(-4,59));
            });
        }
    }
    protected override void OnCutSceneEnd()
    {
        base.OnCutSceneEnd();


        StageParam param = stageArgs as StageParam;
        // The start dialog opens only on a non-start arrival from another TownStage, and only when
        // the map's SceneMapData has a positive dialog id.
        if (param != null &&
            (!param.gameStart && lastStage == StageType.TownStage))
        {
            SceneMapData sceneMap = LoaderManager.Instance.GetStringConfigData<SceneMapData>(tileMapName);
            if (sceneMap != null && sceneMap.startDialog > 0)
            {
                Utils.OpenDailog(sceneMap.startDialog);
            }
        }
    }
}
