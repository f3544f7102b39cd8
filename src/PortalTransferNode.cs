/*
 * Sends the player through a portal in one run, returning Success even while a dialog or request
 * it opened is still pending. In the climbing tower it either advances one tower level or, at the
 * level limit, opens the settlement and returns to town. Elsewhere some portal ids first show a
 * confirmation, and two of them run a server check. Any other id builds a StageParam from the
 * portal's destination and changes stage.
 */
using UnityEngine;

public class PortalTransferNode : PerformNode
{
    /// <summary>
    /// Set with StePortal before the node runs.
    /// </summary>
    private Portal portal;

    public void StePortal(Portal _portal)
    {
        portal = _portal;
    }

    protected override void OnEnter()
    {
        
    }

    protected override ActionResult OnExcute()
    {
        PortalData portalData = portal.GetPortalData();
        if (portalData != null)
        {
            if (Stage.GetCurStageType() == StageType.ClimbingTowerStage)
            {
                //爬塔传送带
                FloorLimitData floorLimit = LoaderManager.Instance.GetConfigData<FloorLimitData>(PlayerInfo.instance.highestFloor);

                // The limit row is looked up by highestFloor. With a limit of 12, towerLevel 12
                // opens the settlement and towerLevel 11 climbs to level 12. A missing limit row
                // never stops the climb.
                if (floorLimit != null && PlayerInfo.instance.towerLevel >= floorLimit.towerLevel)
                {
                    //达到爬塔限制
                    GameNotice.ShowConfrimWindow(223, (obj) => { TowerSettlementWindow.Open(() => { PlayerStage.Instance.ToTownScene(); }); }, null);
                }
                else
                {
                    //未达到爬塔限制
                    GameUtils.ToClimbingTower(PlayerInfo.instance.towerLevel + 1);
                }
            }
            else
            {
                // The id checks run in order. Ids 31 and 37 take their branches only until
                // hasCheckNine or hasCheckTen is set, after which they fall through to the normal
                // transfer below.
                if (portalData.id == 45)
                {
                    //炸弹商店
                    GameNotice.ShowConfrimWindow(81);
                }
                else if (portalData.id == 31 && !IapManager.GetInst().hasCheckNine)
                {
                    //地牢9层传送服务器验证
                    GameNotice.ShowConfrimWindow(230, (obj) =>
                    {
                        // Without a connection, a notice is shown and no request is sent.
                        if (Application.internetReachability == NetworkReachability.NotReachable)
                        {
                            GameNotice.ShowNotcie(31);
                            return;
                        }

                        // 发服务器验证
                        WebLoader.Instance.DownLoad("check_nine.php?", true, null, (r, www, _text) =>
                        {
                            // A reply of exactly yes sets fengDang. Any other successful reply
                            // sets the check_nine flag and shows a notice, and a failed request
                            // changes nothing.
                            if (r == WWWFormResult.Success)
                            {
                                if (_text == "yes")
                                {
                                    //成功开启封档
                                    IapManager.GetInst().fengDang = true;
                                }
                                else
                                {
                                    IapManager.GetInst().SetFlag(IapFlagType.check_nine, true);

                                    GameNotice.ShowNotcie(232);
                                }
                            }
                        });
                    }, (obj) => { GameNotice.ShowNotcie(231); }, null);
                }
                else if (portalData.id == 37 && !IapManager.GetInst().hasCheckTen)
                {
                    //地牢10层传送服务器验证
                    GameNotice.ShowConfrimWindow(240, (obj) =>
                    {
                        // Besides needing a connection, this check also requires a positive
                        // wwwLoginTime.
                        if (Application.internetReachability == NetworkReachability.NotReachable ||
                            MainGame.Instance.wwwLoginTime <= 0)
                        {
                            GameNotice.ShowNotcie(31);
                            return;
                        }

                        //取名字
                        string name = IapManager.GetInst().playerName;
                        // Without a player name, the name prompt opens and this attempt ends
                        // without a request.
                        if (string.IsNullOrEmpty(name))
                        {
                            GameUtils.TakePlayerName();
                            return;
                        }

                        // 请求排行
                        RankManager.GetInst().QueryRank(ServerRankType.combatval, (vv) =>
                        {
                            // 发服务器验证
                            WebLoader.Instance.DownLoad("check_nine.php?", true, null, (r, www, _text) =>
                            {
                                if (r == WWWFormResult.Success)
                                {
                                    if (_text == "yes")
                                    {
                                        //成功开启封档
                                        IapManager.GetInst().fengDang = true;
                                    }
                                    else
                                    {
                                        // A non-yes reply here sets the check_ten flag instead.
                                        IapManager.GetInst().SetFlag(IapFlagType.check_ten, true);

                                        GameNotice.ShowNotcie(232);
                                    }
                                }
                            });
                        });
                    }, (obj) => { GameNotice.ShowNotcie(231); }, null);
                }
                else
                {
                    PlayerStage stage = PlayerStage.Instance;
                    bool isPass = false;
                    // isPass stays false unless the portal is a pass portal and the level has no
                    // award data or a repeatReward of 0. In that case it records whether the scene
                    // was already passed.
                    if (portal.isPass)
                    {
                        LevelAwardData data = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(stage.tileMapName);
                        if (data == null || data.repeatReward == 0)
                        {
                            //设置关卡通行
                            isPass = ScenePassManager.GetInst().HasPass(stage.tileMapName);
                        }
                        // The scene name is handed to ScenePassManager for every pass portal,
                        // whatever the award data says.
                        ScenePassManager.GetInst().SetSceneName(stage.tileMapName);
                    }

                    StageParam stageParam;
                    // destroylastPortalId is carried over only for a pass portal in a scene
                    // without repeat, and only when the current stage arguments hold a
                    // lastPortalId.
                    if (!stage.HasRepeatScene() && portal.isPass)
                    {
                        StageParam stageArg = stage.GetStageArgs<StageParam>();
                        if (stageArg != null && stageArg.lastPortalId.HasValue)
                        {
                            //特殊情况下，关卡的上个场景需要销毁
                            stageParam = new StageParam(portalData.desX, portalData.desY);
                            stageParam.destroylastPortalId = stageArg.lastPortalId.Value;
                        }
                        else
                        {
                            stageParam = new StageParam(portalData.desX, portalData.desY);
                        }
                    }
                    else
                    {
                        //普通情况下
                        stageParam = new StageParam(portalData.desX, portalData.desY);
                    }

                    // The next stage's arguments hold this portal's id, which the branch above
                    // reads from the current stage's arguments on a later transfer.
                    stageParam.lastPortalId = portal.sceneObjID;
                    stageParam.openArea = portal.openArea;
                    // A pass portal whose level has repeatReward 1 keeps isPass false, so the flag
                    // is true every time. With repeatReward 0 and the scene already passed, the
                    // flag is false.
                    stageParam.isPass = !isPass && portal.isPass;
                    PlayerStage.ChangeStage(portalData.sceneName, stageParam);
                }
            }
        }
        else
        {
            //找不到传送门配置数据
            Debuger.LogError("Can not find the PortalData " + portal.sceneObjData.relevanceID);
        }

        this.actionResult = ActionResult.Success;
        return this.actionResult;
    }

    public override void ResetData()
    {
        base.ResetData();

        portal = null;
    }
}
