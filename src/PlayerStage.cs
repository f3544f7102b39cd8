/*
 * Runs a tile-map level: a scene named Scene is loaded, OnBuildScene creates the shared static
 * TileMapManager, player, camera and slave, and OnInitScene, which relies on that manager, plays
 * music and the entrance before OnCutSceneEnd opens the UI and applies the StageParam from the
 * previous stage. A small state machine passes straight through runstartState into runingState,
 * whose update ticks the tile map unless Interrupt paused it. Most public helpers forward to
 * tileMapMng and return null, false or zero while it is missing. OnDestroyStage tears down the
 * manager, mask and indicator, and saves first on a normal stage change.
 */
using System;
using fsm;
using UnityEngine;
using System.Collections.Generic;
using DraviLix;
using Event = fsm.Event;

//游戏关卡管理
public partial class PlayerStage : Stage
{
    /// <summary>
    /// Set in Awake to the stage that woke last; other code reaches the active stage through it.
    /// </summary>
    public static PlayerStage Instance;

    public Action<RoundType> roundTypeChange;                 //回合改变

    /// <summary>
    /// Reads the static player on TileMapManager, so every stage shares it until DestroyPlayer
    /// clears it.
    /// </summary>
    public Player player
    {
        get
        {
            return TileMapManager.player;
        }
    }

    /// <summary>
    /// Null while no tile map manager exists, for example before OnBuildScene or after
    /// OnDestroyStage.
    /// </summary>
    public Slave slave
    {
        get
        {
            if (tileMapMng != null)
            {
                return tileMapMng.slave;
            }
            return null;
        }
    }

    /// <summary>
    /// In combat the floor comes from the LevelAwardData config keyed by tileMapName, or 0 with no
    /// entry; otherwise it is sceneLayer, which OnBuildScene sets only for town stages.
    /// </summary>
    public int GetFloor()
    {
        if (MainGame.Instance.isInCombat)
        {
            LevelAwardData levelAward = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(tileMapName);
            if (levelAward != null)
            {
                return levelAward.floor;
            } 
            else
            {
                return 0;
            }
        } else
        {
            return sceneLayer;
        }
    }

    /// <summary>
    /// True for the four combat-style stage types listed; town and any other type count as
    /// non-combat, which decides highest-floor tracking and the start banner.
    /// </summary>
    public bool combat
    {
        get
        {
            if (stageType == StageType.DungeonStage || stageType == StageType.ChallengeStage || stageType == StageType.SecretAreaStage ||
                stageType == StageType.ClimbingTowerStage)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Nonzero only for a ChallengeStage whose stageArgs is a StageParam; every other case yields
    /// 0.
    /// </summary>
    public int challengeId
    {
        get
        {
            if (stageType == StageType.ChallengeStage)
             {
                StageParam param = stageArgs as StageParam;
                if (param != null)
                {
                    return param.challengeId;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Static, so one manager is shared by all stage instances; created in OnBuildScene and nulled
    /// in OnDestroyStage, which is why most helpers below check it first.
    /// </summary>
    public static TileMapManager tileMapMng;
    /// <summary>
    /// Created lazily by ShowTileMask and destroyed in OnDestroyStage.
    /// </summary>
    private TileMapMask tileMapMask;
    /// <summary>
    /// Created on the first RegisterEvent; UnRegisterEvent clears its handlers but keeps the object
    /// for reuse.
    /// </summary>
    private EventListener eventListener;
    /// <summary>
    /// When true, UpdateRuningState skips the per-frame tile map update; only Interrupt changes it
    /// after Awake.
    /// </summary>
    private bool interrupt;
    /// <summary>
    /// Town floor number taken from the map name in OnBuildScene; 0 for all other stage types.
    /// </summary>
    [HideInInspector]
    public int sceneLayer = 0;

    /// <summary>
    /// After base setup, publishes this stage as Instance and starts it uninterrupted.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        PlayerStage.Instance = this;
        interrupt = false;
    }

    /// <summary>
    /// Adds two states under mainloop: runstartState, whose enter handler sends Runing at once, and
    /// runingState, which does the per-frame work; the only transition added is runstartState to
    /// runingState on Runing.
    /// </summary>
    protected override void InitStateMachine()
    {
        base.InitStateMachine();

        //Start State
        State runstartState = new State("runstartState", mainloop);
        runstartState.onEnter = EnterRunstartState;
        runstartState.onExit = ExitRunstartState;
        runstartState.onAction = UpdateRunstartState;
        State runingState = new State("runingState", mainloop);
        runingState.onEnter = EnterRuningState;
        runingState.onExit = ExitRuningState;
        runingState.onAction = UpdateRuningState;

        runstartState.Add<EventTransition>(runingState, (int)EventType.Runing);
    }

    protected virtual bool OnReconnect()
    {
        return true;
    }

    /// <summary>
    /// Creates the listener on first use; both branches then perform the same registration.
    /// </summary>
    protected void RegisterEvent(GeneratorType _eventType, Action<EventArgs> _args)
    {
        if (eventListener == null)
        {
            eventListener = new EventListener();
            eventListener.RegisterEvent(_eventType, _args);
        }
        else
        {
            eventListener.RegisterEvent(_eventType, _args);
        }
    }

    /// <summary>
    /// Leaves the listener in place, so a later RegisterEvent reuses it.
    /// </summary>
    protected void UnRegisterEvent()
    {
        if (eventListener != null)
        {
            eventListener.UnRegisterAll();
        }
    }

    /// <summary>
    /// Per-frame work while running; an override that skips base stops tileMapMng.Update.
    /// </summary>
    protected virtual void OnRunUpdate()
    {
        if (tileMapMng != null)
        {
            tileMapMng.Update();
        }
    }

    /// <summary>
    /// Ticks the tile map every frame whatever the state or interrupt flag, as long as a manager
    /// exists.
    /// </summary>
    protected void LateUpdate()
    {
        if (tileMapMng != null)
        {
            tileMapMng.LateUpdate();
        }
    }

    #region Override

    /// <summary>
    /// Once Scene finishes loading, RunState moves the base machine on.
    /// </summary>
    protected override void EnterStartState(State _from, State _to, Event _event)
    {
        //地图加载
        LoadScene("Scene", () =>
        {
            RunState();
        });
    }

    protected override void UpdateRunState(State _curState)
    {
      
    }

    /// <summary>
    /// Sends Runing immediately, so runstartState is only passed through on the way to runingState.
    /// </summary>
    protected virtual void EnterRunstartState(State _from, State _to, Event _event)
    {
        stateMachine.Send((int)EventType.Runing, false);
    }

    protected virtual void ExitRunstartState(State _from, State _to, Event _event)
    {

    }

    protected virtual void UpdateRunstartState(State _curState)
    {

    }

    protected virtual void EnterRuningState(State _from, State _to, Event _event)
    {
       
    }

    protected virtual void ExitRuningState(State _from, State _to, Event _event)
    {

    }

    /// <summary>
    /// The interrupt flag pauses OnRunUpdate, and with it tileMapMng.Update, while LateUpdate keeps
    /// running.
    /// </summary>
    protected virtual void UpdateRuningState(State _curState)
    {
        if (!this.interrupt)
        {
            OnRunUpdate();
        }
    }
    #endregion

    #region Scene

    protected override void OnChangeSceneComplete()
    {

    }

    /// <summary>
    /// Finishes the entrance in one of two ways: a drop animation when param.dropout is set, or an
    /// optional camera cutscene followed by the voiceover. Both paths call OnCutSceneEnd before
    /// _complete; the non-drop path hands _complete to OnGameStart or OnEnterStage.
    /// </summary>
    protected override void OnInitScene(Action _complete)
    {

        BetterList<UICamera> listCamera = UICamera.list;
        // Clears filterEvent on every UI camera, undoing what Interrupt(true) sets.
        for (int i = 0; i < listCamera.size; ++i)
        {
            listCamera[i].filterEvent = false;
        }
        // Every scene type other than Town gets the Bgm_Battle1 track.
        if (tileMapMng.tileMapTable.sceneType != SceneType.Town)
        {
            AudioSourceManager.Instance.PlayBGM("Bgm_Battle1", true, true);
        }
        else
        {
            AudioSourceManager.Instance.PlayBGM("Bgm_Battle", true, true);
        }

        StageParam param = stageArgs as StageParam;
       
        // With dropout the cutscene, voiceover and highest-floor update are all skipped; only the
        // drop runs before OnCutSceneEnd.
        if (param != null && param.dropout)//掉落动画
        {
            player.DropAndStand(() =>
            {
                OnCutSceneEnd();
                // Motion blur is switched off once the drop lands, as ToTownScene also does.
                FollowCamera.Instance.OpenMotionBlur(false);
                if (_complete != null)
                    _complete();
            });
        }
        else
        {
            //过场动画结
            System.Action call = () =>
            {
                // Outside combat stages the record only grows: highestFloor 3 with sceneLayer 5
                // becomes 5, while sceneLayer 2 leaves it at 3.
                if (!combat)
                {
                    PlayerInfo.instance.highestFloor = Mathf.Max(PlayerInfo.instance.highestFloor, sceneLayer);
                }
                tileMapMng.StartVoiceover(() =>
                {
                    OnCutSceneEnd();

                    // A missing StageParam counts as a game start; otherwise gameStart picks
                    // OnGameStart or OnEnterStage, each of which only calls _complete in the base.
                    if (param == null || param.gameStart)
                    {
                        //游戏开始
                        OnGameStart(_complete);
                    }
                    else
                    {
                        //进入关卡
                        OnEnterStage(_complete);
                    }
                });
            };

            // The camera cutscene plays first only for a dungeon stage on a normal level with a
            // StageParam; any other case runs the voiceover straight away.
            if (param != null && stageType == StageType.DungeonStage && GameUtils.IsNormalLevel(tileMapName))
            {
                FollowCamera.Instance.CutScene(() =>
                {
                    call();
                });
            }
            else
            {
                call();
            }
        } 
    }

    /// <summary>
    /// Builds the level from the TileMap and MinMap scene objects: a new shared manager, the
    /// player, camera range and target, the slave, then the tiles around the player. The camera
    /// setup needs the player from OnCreatePlayer, and OpenTile reads the position set by
    /// ResetPlayerPosition.
    /// </summary>
    protected override void OnBuildScene(Action _complete)
    {
        if (stageType == StageType.TownStage)
        {
            // Only town maps get a floor number; it feeds GetFloor outside combat and the
            // highest-floor record.
            this.sceneLayer = GameUtils.GetSceneLayer(this.tileMapName);
        }else
        {
            this.sceneLayer = 0;
        }

        tk2dTileMap tileMap = GameObject.Find("TileMap").GetComponent<tk2dTileMap>();
        tk2dTileMap mintileMap = null;
        // Secret area and climbing tower stages skip the minimap lookup and pass null;
        // OnCutSceneEnd likewise opens their own head windows instead of MinMapWindow.
        if (stageType != StageType.SecretAreaStage && stageType != StageType.ClimbingTowerStage)
        {
            //迷你地图地图赋值
            mintileMap = GameObject.Find("MinMap").GetComponent<tk2dTileMap>();
        }       

        // Reuses a CanvasOrderCtrl already on the tile map or adds one, so the camera can be
        // assigned below.
        CanvasOrderCtrl canvasOrderCtrl = tileMap.GetComponent<CanvasOrderCtrl>();

        if (canvasOrderCtrl == null)
        {
            canvasOrderCtrl = tileMap.gameObject.AddComponent<CanvasOrderCtrl>();
        }

        StageParam param = stageArgs as StageParam;

        //初始化场景
        tileMapMng = new TileMapManager();
        // The last argument is true with no StageParam or when it marks a game start, the same
        // rule OnCreatePlayer and OnInitScene apply.
        tileMapMng.InitData(tileMap, mintileMap, tileMapName, param == null || param.gameStart);

        //玩家
        OnCreatePlayer();
        // Skipped entirely without a FollowCamera; with dropout the player's canvas starts 30
        // units above the player for the drop.
        if (FollowCamera.Instance != null)
        {
            FollowCamera.Instance.SetCameraMoveRange(tileMapMng);
            FollowCamera.Instance.target = player.trans;

            //掉落动画
            if (param != null && param.dropout)
                player.canvas.transform.position = player.position + new Vector3(0, 30, 0);

            canvasOrderCtrl.SetCamera(FollowCamera.Instance);
            FollowCamera.Instance.SetTargetPositon();
        }

        tileMapMng.StartScene();
        //随从
        OnCreateSlave();

        tileMapMng.ResetPlayerPosition();

        //玩家所在位置周围三格默认为可走状态
        tileMapMng.OpenTile(player.xPos, player.yPos);

        //预加载
        OnPreLoad();

        // Saving stays allowed until OnDestroyStage clears the flag after its save.
        GameDataManager.canSave = true;

        if (_complete != null)
        {
            // _complete runs two frames later rather than at once; a null _complete starts no
            // timer.
            TimerManager.StartFramer(2, TimeMode.Once, () =>
            {
                _complete();
            });        
        }            
    }

    /// <summary>
    /// Spawn is the StageParam x,y, or 0,0 with no param; when entering rather than starting a
    /// game, a random entry from the map's playerPosition list replaces it, and an empty list keeps
    /// the param values.
    /// </summary>
    protected virtual void OnCreatePlayer()
    {
        StageParam param = stageArgs as StageParam;
        //出生点
        int x = (param == null ? 0 : param.x);
        int y = (param == null ? 0 : param.y);

        if (param != null && !param.gameStart)
        {
            List<int> positions = tileMapMng.tileMapTable.playerPosition.positions;
            if (positions.Count > 0)
            {
                // Unity's integer Random.Range excludes the upper bound, so the index always falls
                // inside the list.
                int xy = positions[UnityEngine.Random.Range(0, positions.Count)];
                x = GridMap.GetX(xy);
                y = GridMap.GetY(xy);
            }
        }
        tileMapMng.CreatePlayer(x, y);
    }

    protected virtual void OnCreateSlave()
    {
        //创建玩家邻近随从
    }

    protected virtual void OnPreLoad()
    {
        //资源预加载
    }

    /// <summary>
    /// Ignores a null slave or one with hp 0 or less. Tries each direction once, starting opposite
    /// the player's facing, and places the slave on the first neighbour with a background tile and
    /// nothing on the obscured layer; if none qualifies, no slave is made.
    /// </summary>
    public void CreateSlave(SlaveInfo _slaveInfo)
    {
        if (_slaveInfo != null && _slaveInfo.hp > 0)
        {
            //随从创建
            MoveDirection moveDirection = Utils.GetOppositeDir(player.moveDir);

            for (int i = 0; i < (int)MoveDirection.Max; i++)
            {
                // Wraps around the direction list: if Max were 4 and the start were 3, the indices
                // tried are 3, 0, 1, 2.
                int index = ((int)moveDirection + i) % (int)MoveDirection.Max;
                int xPos = player.xPos + (int)Utils.dirPoint[index].x;
                int yPos = player.yPos + (int)Utils.dirPoint[index].y;
                SceneObj otherObstacaleObj = GetSceneObj(xPos, yPos, (int)TileMapLayer.Obscured);
                SceneObj otherFloorObj = GetSceneObj(xPos, yPos, (int)TileMapLayer.Background);
                if (otherObstacaleObj == null && otherFloorObj != null)
                {
                    // nowBattleID changes only once a free cell has been found.
                    PlayerInfo.instance.nowBattleID = _slaveInfo.id;
                    Slave slave2 = tileMapMng.CreateSlave(xPos, yPos, _slaveInfo.spriteName);
                    slave2.SetDirection(player.moveDir);

                    //随从初始化
                    slave2.SetSlaveInfo(_slaveInfo);
                    break;
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Runs when the entrance ends: refreshes stats, opens the main windows and banners, settles
    /// offline hang-up after login, applies StageParam effects (resetting saved scene data, opening
    /// areas, closing the used portal, pass rewards), opens areas of passed relations, applies town
    /// road blocks, and after login checks uploads and recharges.
    /// </summary>
    protected virtual void OnCutSceneEnd()
    {
        PlayerInfo.instance.UpdatePropertyChange();
        //显示主界面
        UIManager.Instance.OpenWindow<MainWindow>(false);
        UIManager.Instance.OpenWindow<QuickBarWindow>(false);
        //小地图

        StageType curStageType = GetCurStageType();
        // Secret area and climbing tower stages show their own head window in place of the
        // minimap.
        if (curStageType == StageType.SecretAreaStage)
        {
            UIManager.Instance.OpenWindow<FamHeadWindow>(false);
        }
        else if (curStageType == StageType.ClimbingTowerStage)
        {
            UIManager.Instance.OpenWindow<TowerHeadWindow>(false);
        }
        else
        {
        UIManager.Instance.OpenWindow<MinMapWindow>(false);
        }

        // The map-name banner shows only outside combat stages when the param does not flag
        // combat; otherwise, while MainGame is in combat, tips 61 and 62 appear on the first
        // combat pass.
        StageParam param = stageArgs as StageParam;
        //关卡提示
        if (!combat && (param == null || !param.isCombat))//是否会在战斗场景下提示
        {
            SceneStartWindow.OpenWin(GetTileMapName());
        }
        else
        {
            if (MainGame.Instance.isInCombat)
            {
                if (ScenePassManager.GetInst().isFirstCombatPass)
                {
                    UIManager.Instance.OpenWindow<TipsWindow>(false).ShowTips(61, 62);
                }
            }
        }
        // lastStage being LoginStage marks the first scene after login; it also gates the upload
        // checks at the end.
        if (lastStage == StageType.LoginStage)
        {
            //离线挂机结算
            HangUpManager.GetInst().OnSettlementOffLineHangUp();
        }
        //波次首领出现提示
        if (stageType == StageType.DungeonStage && GameUtils.IsBoosLevel())
        {
            BossPromptWindow bossPrompt = UIManager.Instance.OpenWindow<BossPromptWindow>(false);        
        }

        // Queries the server with the current version and opens VersionUpdateWindow only on
        // success with the exact reply "1".
        if (IapManager.GetInst().hasVersionAward)
        {
            Dictionary<string, string> param22 = new Dictionary<string, string>();
            param22["version"] = GameParamData.Instance.gameVersion.ToString();
            WebLoader.Instance.DownLoad("update_gift_query.php?",(true),param22, (result, r, _text) =>
            {
                if (result == WWWFormResult.Success && _text == "1")
                {
                    UIManager.Instance.OpenWindow<VersionUpdateWindow>(false);
                }
            }, null);
        }

        GuideManager.GetInst().UpdateGuide();

        if (param != null)
        {
            if (!string.IsNullOrEmpty(param.lastTileMapName))//重玩setScene路线图
            {
                // Maps whose names contain any of these substrings always have their saved data
                // removed; others are reset only if they are restart maps and the player is now in
                // town. Independently, a passed map is reset as well.
                if (param.lastTileMapName.Contains("tiaozhan") 
                    || param.lastTileMapName.Contains("dmj")
                    || param.lastTileMapName.Contains("pt")) // 挑战地图每次通关都需要重玩（挑战）复活界面有 重玩快捷键
                {
                    SceneDataManager.GetInst().RemoveSceneData(param.lastTileMapName);
                }
                //小镇通过关卡开素地图重置
                else
                {
                    if (GameUtils.IsRestartSceneMap(param.lastTileMapName) && curStageType == StageType.TownStage)
                    {
                        SceneDataManager.GetInst().RemoveSceneData(param.lastTileMapName);
                    }
                }
                if (ScenePassManager.GetInst().HasPass(param.lastTileMapName))
                {
                    SceneDataManager.GetInst().RemoveSceneData(param.lastTileMapName);
                }

            }

            //可走区域
            if (!string.IsNullOrEmpty(param.openArea))
            {
                tileMapMng.TileArea(param.openArea);
            }

            //传送口
            if (param.destroylastPortalId != null)
            {
                // Closes the portal used to leave; the same id, split by GridMap into x and y,
                // places the protect reward chest below.
                tileMapMng.CloseSceneObj(param.destroylastPortalId.Value);
            }

            //保护
            if (param.isPass)
            {
                // Pass rewards come from the config of the map just left, not the current one.
                LevelAwardData levelAward = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(param.lastTileMapName);
                if (levelAward != null)
                {
                    // The chest needs both a reward id and a portal id, because its position is
                    // the portal's cell.
                    if (levelAward.protectRewardID != 0 && param.destroylastPortalId != null)
                    {
                        int x = GridMap.GetX(param.destroylastPortalId.Value);
                        int y = GridMap.GetY(param.destroylastPortalId.Value);
                        tileMapMng.DropTreasure(x, y, "Box03", (int)levelAward.protectRewardID);
                    }

                    if (levelAward.challengeLevel != 0)
                    {
                        ChallengeLevelManger.GetInst().OpenChallengeLevel(levelAward.challengeLevel);
                    }

                    // The Contains check keeps each buff id in mobAddBuffList at most once.
                    if (levelAward.mobBuffID != 0 && !PlayerInfo.instance.mobAddBuffList.Contains(levelAward.mobBuffID))
                    {
                        PlayerInfo.instance.mobAddBuffList.Add(levelAward.mobBuffID);
                    }
                }
            }
        }
    


        //当前地图通关区域
        List<LevelRelationData> openAreaIDList = ScenePassManager.GetInst().GetOpenAreaID(tileMapName);
        // Each relation with a nonempty areaID opens that area here and is recorded through
        // SetOpenRelation; empty ids are skipped.
        for (int i = 0; i < openAreaIDList.Count; i++)
        {
            if (!string.IsNullOrEmpty(openAreaIDList[i].areaID))
            {
                tileMapMng.TileArea(openAreaIDList[i].areaID);
                ScenePassManager.GetInst().SetOpenRelation(openAreaIDList[i]);
            }
        }

        //小镇的封路处理
        if (stageType == StageType.TownStage)
        {
            // On scene6b, area 005 is opened only when no portal object is present.
            if (tileMapName == "scene6b")//181传送口
            {
                bool hasportal = false;
                GetSceneObjs(SceneObjType.Portal, (a) =>
                {
                    hasportal = true;
                });

                if (!hasportal)
                {
                    tileMapMng.TileArea("005");
                }
            }
            else if (tileMapName != "scene7a" && tileMapName.StartsWith("scene7a"))
            {
                // Applies to names that start with scene7a but are longer; area 002 opens only
                // when there is neither an NPC with config id 210 nor any portal.
                bool hasportal = false;
                GetSceneObjs(SceneObjType.NPC, (a) =>
                {
                    if ((a as NPC).npcConfigID == 210)
                    {
                        hasportal = true;
                    }
                });
                if (!hasportal)
                {
                    GetSceneObjs(SceneObjType.Portal, (a) =>
                    {
                        hasportal = true;
                    });
                    if (!hasportal)
                    {
                        tileMapMng.TileArea("002");
                    }
                }
            }

        }

        //数据上传
        if (lastStage == StageType.LoginStage)
        {
            // The differences are treated as seconds: 172800 is 48 hours and 43200 is 12 hours.
            DateTime d = DateTime.Now;
            long timeStamp = d.Ticks / TimeSpan.TicksPerSecond;              
            long lastUploadTime = UploadData.LastUploadTime();

            // At level 5 or above, after 48 hours a confirm dialog offers an upload; between 12
            // and 48 hours an upload starts without a dialog, but only on a local area network;
            // below level 5 or under 12 hours the version check runs instead.
            if (PlayerInfo.instance.level >= 5 && (timeStamp - lastUploadTime) >= 172800)
            {
                GameNotice.ShowConfrimWindow(85, (obj) =>
                {
                    UploadData.TryUploadGameData();
                });
            }
            else
                if (PlayerInfo.instance.level >= 5 && (timeStamp - lastUploadTime) >= 43200)
                {
                    if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        AssetLoader.Instance.UploadingGamedata();
                    }
                }
                else
                {
                    MainGame.Instance.CheckVersion(null);
                }

            // 检查非法充值
            if (IapManager.GetInst().illegalRecharge > 0)
            {
                // Zeroes money and gold; the count is copied first because it is reset before
                // notice 162 displays it.
                IapManager.GetInst().money = 0;
                PlayerInfo.instance.gold = 0;
                int temIllegal = IapManager.GetInst().illegalRecharge;
                IapManager.GetInst().illegalRecharge = 0;
                GameNotice.ShowConfrimWindow(162, null, null, null, (temIllegal).ToString());
            }
        }
    }

    /// <summary>
    /// Base hook only calls _complete; an override that drops it leaves the callback from
    /// OnInitScene uncalled.
    /// </summary>
    protected virtual void OnGameStart(Action _complete)
    {
        //游戏开始
        if (_complete != null)
        {
            _complete();
        }
    }

    /// <summary>
    /// Same contract as OnGameStart: overrides must still call _complete.
    /// </summary>
    protected virtual void OnEnterStage(Action _complete)
    {
        //进入场景
        if (_complete != null)
        {
            _complete();
        }
    }

    public virtual void SitToCar(Carrying _carrying)
    { 
    }

    /// <summary>
    /// Creates the mask on first use, parented to the tile map; every call then rebuilds its mesh,
    /// opens the given tiles with x and y truncated to int, sets alpha 0 and calls CurveAlphe with
    /// 0.8.
    /// </summary>
    public void ShowTileMask(params Vector2[] openTile)
    {
        if (tileMapMask == null)//NOTE :生成mask
        {
            GameObject maskluminary = new GameObject();
            maskluminary.name = "TileMask";
            tileMapMask = maskluminary.AddComponent<TileMapMask>();
            tileMapMask.SetMatName("MaskMaterial");
            //归于tileMap下掌管
            Utils.SetTransParent(maskluminary, tileMapMng.tileMap.gameObject);
        }
        (tileMapMask).gameObject.SetActive(true);

        tileMapMask.GenerateMesh(tileMapMng.tileMap);        
        tileMapMask.SetHighLayer(CanvasWeight.Weight2);//NOTE :设置mask层级

        for (int i = 0; i < openTile.Length; i++)
        {
            tileMapMask.SetTileOpen((int)openTile[i].x, (int)openTile[i].y, true);
        }
        tileMapMask.Build();
        tileMapMask.SetAlpha(0);
        tileMapMask.CurveAlphe(0.8f, null);

    }

    /// <summary>
    /// Only deactivates the mask; the next ShowTileMask reuses it and OnDestroyStage destroys it.
    /// </summary>
    public void HideTileMask()
    {
        if(tileMapMask!= null)
        (tileMapMask).gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns null without a manager or, unless _ignoreTargetCanWalk, when the target is not
    /// walkable for this actor; otherwise searches from the actor's cell and facing, testing each
    /// node with the same CanWalk.
    /// </summary>
    public List<XyNode> StartPath(Actor _actor, int _ex, int _ey, bool _ignoreTargetCanWalk = false)
    {
        if (tileMapMng != null)
        {
            if (!_ignoreTargetCanWalk)
            {
                if (!tileMapMng.CanWalk(_actor, _ex, _ey))//终点不可走
                {
                    return null;
                }
            }

            return FindPath.Find(_actor.xPos, _actor.yPos,(int)_actor.moveDir, _ex, _ey, (node) => {
                return tileMapMng.CanWalk(_actor,node.x, node.y);
            });
        }
        return null;
    }

    /// <summary>
    /// Skips the target walkability test so a path can lead to the cell an object stands on.
    /// </summary>
    public List<XyNode> StartPath(Actor _actor, SceneObj _sceneObj)
    {
        return StartPath(_actor, _sceneObj.xPos, _sceneObj.yPos, true);
    }

    /// <summary>
    /// A null actor means walkability is checked for the player.
    /// </summary>
    public bool GetWalkable(int x, int y, Actor _actor = null)
    {
        if (tileMapMng != null)
        {
            return tileMapMng.CanWalk(_actor == null ? player: _actor,x,y);
        }

        return false;
    }

    public Vector3 CoordinateToPostion(int _x, int _y)
    {
        if (tileMapMng != null)
        {
            return tileMapMng.tileMap.CoordinateToPostion(_x, _y);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// With no manager the outputs stay 0 and the result is false.
    /// </summary>
    public bool GetTileCoordinate(Vector3 _position, out int _x, out int _y)
    {
        _x = 0;
        _y = 0;
        if (tileMapMng != null)
        {
            return tileMapMng.tileMap.GetTileCoordinate(_position, out _x, out _y);
        }
        return false;
    }

    public bool HasFloor(int _x, int _y)
    {
        if (tileMapMng != null)
        {
            SceneObj floorObj = tileMapMng.GetSceneObj((int)TileMapLayer.Background, _x, _y);
            return tileMapMng.IsFloor(floorObj);
        }
        return false;
    }

    public bool ExceedBorder(int _xPos, int _yPos)
    {
        if (tileMapMng != null)
        {
            return tileMapMng.ExceedBorder(_xPos, _yPos);
        }
        return false;
    }

    /// <summary>
    /// Placeable only if it is not the player's cell, the background is Floor or Fracture, the
    /// surface layer is empty or a Floor, and the obscured layer is empty; a Floor cell with any
    /// other surface object returns false.
    /// </summary>
    public bool CanPlace(int _x, int _y)
    {
        if (tileMapMng != null)
        {
            if (player.xPos == _x && player.yPos == _y)
            {
                return false;
            }
            SceneObj floorObj = tileMapMng.GetSceneObj((int)TileMapLayer.Background, _x, _y);
            if (floorObj != null)
            {
                if (floorObj.sceneObjType == SceneObjType.Floor || floorObj.sceneObjType == SceneObjType.Fracture)
                {
                    SceneObj floor = tileMapMng.GetSceneObj((int)TileMapLayer.Surface, _x, _y);
                    if (floor != null)
                    {
                        if (floor.sceneObjType != SceneObjType.Floor)
                            return false;
                    }
                    SceneObj obstacaleObj = tileMapMng.GetSceneObj((int)TileMapLayer.Obscured, _x, _y);
                    if (obstacaleObj == null)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Argument order here is x, y, layer, while TileMapManager.GetSceneObj takes the layer first.
    /// </summary>
    public SceneObj GetSceneObj(int _x, int _y, int layer = (int)TileMapLayer.Obscured)
    {
        if (tileMapMng != null)
        {
            return tileMapMng.GetSceneObj(layer, _x, _y);
        }
        return null;
    }

    public Actor GetSceneActor(int _x, int _y)
    {
        if (tileMapMng != null)
        {
            return tileMapMng.GetSceneActor((int)TileMapLayer.Obscured, _x, _y);
        }
        return null;
    }

    /// <summary>
    /// Scans the square of side 2*range+1 around the point, so range 2 checks 25 cells, keeping
    /// actors the optional filter accepts.
    /// </summary>
    public List<Actor> GetSceneActorByRange(int _playerX, int _playerY, int _range, Func<Actor, bool> _fun = null)
    {
        List<Actor> collisonActors = new List<Actor>();
        for (int xPos = (_playerX - _range); xPos <= (_playerX + _range); xPos++)
        {
            for (int yPos = (_playerY - _range); yPos <= (_playerY + _range); yPos++)
            {
                Actor other = GetSceneActor(xPos, yPos);
                if (other != null)
                {
                    if (_fun == null || _fun(other) )
                    {
                        collisonActors.Add(other);
                    }
                }
            }
        }
        return collisonActors;
    }

    /// <summary>
    /// Same square, but only cells within _range by Utils.GetCoordinateDistance are checked; that
    /// call takes x, x2, y, y2 in this order.
    /// </summary>
    public List<Actor> GetSceneActorByDis(int _playerX, int _playerY, int _range, Func<Actor, bool> _fun = null)
    {
        List<Actor> collisonActors = new List<Actor>();
        for (int xPos = (_playerX - _range); xPos <= (_playerX + _range); xPos++)
        {
            for (int yPos = (_playerY - _range); yPos <= (_playerY + _range); yPos++)
            {
                if (Utils.GetCoordinateDistance(_playerX, xPos, _playerY, yPos) <= _range)
                {
                    Actor other = GetSceneActor(xPos, yPos);
                    if (other != null)
                    {
                        if (_fun == null || _fun(other))
                        {
                            collisonActors.Add(other);
                        }
                    }
                }
            }
        }
        return collisonActors;
    }
   
    public SceneObj GetSceneObj(int _x, int _y, int _layer, SceneObjType _sceneObjType)
    {
        if (tileMapMng != null)
        {
            return tileMapMng.GetSceneObj(_layer, _x,_y, _sceneObjType);
        }
        return null;
    }

    /// <summary>
    /// Returns null with no manager, so callers must check.
    /// </summary>
    public List<SceneObj> GetSceneObjs(int _x, int _y, int _layer)
    {
        if (tileMapMng != null)
        {
            return tileMapMng.GetSceneObjs(_layer, _x,_y);
        }
        return null;
    }

    public void GetSceneObjs(SceneObjType _sceneType, Action<SceneObj> _callback)
    {
        if (tileMapMng != null)
        {
            tileMapMng.GetSceneObjs(_sceneType, _callback);
        }
    }

    public void GetSceneObjs(Action<SceneObj> _callback, params SceneObjType[] types)
    {
        if (tileMapMng != null)
        {
            tileMapMng.GetSceneObjs(_callback, types);
        }
    }

    /// <summary>
    /// Visits layers 1 to 3 of every cell in the square; it expects tileMapMng to be set, as it is
    /// used without a null check.
    /// </summary>
    public void GetSceneObjByRange(int _playerX, int _playerY, int _range, Action<SceneObj> _sceneObjs)
    {
        for (int xpos = (_playerX - _range); xpos <= (_playerX + _range); xpos++)
        {
            for (int ypos = (_playerY - _range); ypos <= (_playerY + _range); ypos++)
            {
                for (int layer = 1; layer <= 3; layer++)
                {
                    List<SceneObj> objs = tileMapMng.GetSceneObjs(layer, xpos, ypos);
                    if (objs != null)
                    {
                        for (int i = 0; i < objs.Count; i++)
                        {
                            if (_sceneObjs != null)
                            {
                                _sceneObjs(objs[i]);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same square scan limited to one layer, with the same need for tileMapMng.
    /// </summary>
    public void GetSceneObjByRange(int _playerX, int _playerY,int _layer, int _range, Action<SceneObj> _sceneObjs)
    {
        for (int xpos = (_playerX - _range); xpos <= (_playerX + _range); xpos++)
        {
            for (int ypos = (_playerY - _range); ypos <= (_playerY + _range); ypos++)
            {
                List<SceneObj> objs = tileMapMng.GetSceneObjs(_layer, xpos, ypos);
                if (objs != null)
                {
                    for (int i = 0; i < objs.Count; i++)
                    {
                        if (_sceneObjs != null)
                        {
                            _sceneObjs(objs[i]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true at the first cell whose object of that type passes the optional check; false if
    /// none does.
    /// </summary>
    public bool HasSceneObjByRange(int _playerX, int _playerY, int _layer, int _range, SceneObjType _sceneobjType, Func<SceneObj,bool> _checkHandle = null)
    {
        for (int xpos = (_playerX - _range); xpos <= (_playerX + _range); xpos++)
        {
            for (int ypos = (_playerY - _range); ypos <= (_playerY + _range); ypos++)
            {
                SceneObj floot = tileMapMng.GetSceneObj(_layer, xpos, ypos, _sceneobjType);
                if (floot != null)
                {
                    if (_checkHandle == null || _checkHandle(floot))
                        return true;
                }
            }
        }
        return false;
    }

    public void GetSceneObjByRange(int _playerX, int _playerY, int _layer ,int _range, SceneObjType _sceneobjType, Action<SceneObj> _sceneObjs)
    {
        for (int xpos = (_playerX - _range); xpos <= (_playerX + _range); xpos++)
        {
            for (int ypos = (_playerY - _range); ypos <= (_playerY + _range); ypos++)
            {
                SceneObj floot = tileMapMng.GetSceneObj(_layer, xpos, ypos, _sceneobjType);
                if (floot != null)
                {
                    if (_sceneObjs != null)
                    {
                        _sceneObjs(floot);
                    }
                }
            }
        }
    }

    public void SetMinMapIconColor(int _xPos, int _yPos, int _layer, Color _color)
    {
        if (tileMapMng != null)
        {
            tileMapMng.SetMinMapIconColor(_xPos, _yPos,_layer, _color);
        }
    }

    public void CreateFloot(int _xPos, int _yPos, string _spriteName)
    {
        if (tileMapMng != null)
        {
            tileMapMng.CreateFloot(_xPos,_yPos,_spriteName);
        }
    }

    public void CreateBuffFloot(int _xPos, int _yPos, string _spriteName, int _buffId)
    {
        if (tileMapMng != null)
        {
            tileMapMng.CreateBuffFloot(_xPos, _yPos, _spriteName, _buffId);
        }
    }

    public void CreateBuffFloot(int _xPos, int _yPos,int _spriteid, int _buffId)
    {
        if (tileMapMng != null)
        {
            tileMapMng.CreateBuffFloot(_xPos, _yPos, _spriteid, _buffId);
        }
    }

    public void CreateMob(int _xPos, int _yPos, string _spriteName,int _relevanceId)
    {
        if (tileMapMng != null)
        {
            tileMapMng.CreateMob(_xPos,_yPos, _spriteName, _relevanceId);
        }
    }

    public void CreateSceneObj(int _xPos, int _yPos,int _layer, string _spriteName, int _relevanceId, MoveDirection _moveDir)
    {
        if (tileMapMng != null)
        {
            tileMapMng.CreateSceneObj(_xPos, _yPos,_layer, _spriteName, _relevanceId, _moveDir);
        }
    }

    public void CreateHunting(int _xPos, int _yPos, string _spriteName, int _relevanceId)
    {
        if (tileMapMng != null)
        {
            tileMapMng.CreateHunting(_xPos, _yPos, _spriteName,_relevanceId);
        }
    }

    /// <summary>
    /// Turrets and slings made here start at full hp with intParam4 set to 1; other types are left
    /// as created.
    /// </summary>
    public void CreateTurret(int _xPos, int _yPos, string _turretName, MoveDirection _moveDirection)
    {
        if (tileMapMng != null)
        {
            SceneObj sceneObj = tileMapMng.CreateTurret(_xPos, _yPos, _turretName, _moveDirection);

            if (sceneObj != null)
            {
                switch (sceneObj.sceneObjType)
                {
                    case SceneObjType.Turret:
                    case SceneObjType.Sling:
                        {
                            (sceneObj as Actor).hp = (sceneObj as Actor).maxHp;

                            sceneObj.sceneObjDynamic.intParam4 = 1;
                        }
                        break;
                }
                
            }
        }
    }

    public void RemoveSceneObj(int _xPos, int _yPos, int _layer)
    {
        if (tileMapMng != null)
        {
            tileMapMng.RemoveSceneObj(_xPos, _yPos, _layer);
        }
    }

    /// <summary>
    /// True only when the background object is a FloorBase with footprint set.
    /// </summary>
    public bool HasWalkThrough(int _xPos, int _yPos)
    {
        FloorBase floor = (GetSceneObj(_xPos, _yPos, (int)TileMapLayer.Background) as FloorBase);
        return floor != null && floor.footprint;
    }

    //范围内可用的随从
    public List<Actor> GetAdditionEnemyChange(Actor _actor, int _range, params SceneObjType[] sceneObjTypes)
    {
        if (tileMapMng != null)
        {
            return tileMapMng.GetAdditionEnemyChange(_actor, _range, sceneObjTypes);
        }
        return null;
    }

    /// <summary>
    /// Town stages use the scene name derived from the map name; others use the text named by the
    /// level config, falling back to text 69 when there is no config or nameLid is 0.
    /// </summary>
    public string GetTileMapName()
    {
        if (this.stageType == StageType.TownStage)
        {
            return GameUtils.GetSceneName(this.tileMapName);
        }
        LevelAwardData tileMapName = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(this.tileMapName);
        if (tileMapName != null && tileMapName.nameLid != 0)
        {
            return LanguageManager.Instance.GetLanguage(tileMapName.nameLid);
        }
        return LanguageManager.Instance.GetLanguage(69);

    }

    public bool HasWalkPoint(int _xPos, int _yPos)
    {
        if (tileMapMng != null)
        {
            return tileMapMng.HasWalkPoint(_xPos, _yPos);
        }
        return false;
    }

    public void SetWalkPoint(int _xPos, int _yPos)
    {
        if (tileMapMng != null)
        {
            tileMapMng.SetWalkPoint(_xPos, _yPos); 
        }
    }

    /// <summary>
    /// Expects a player to exist; it is destroyed, returned to the pool and the static reference
    /// cleared.
    /// </summary>
    public void DestroyPlayer()
    {
        TileMapManager.player.Destroy();
        SceneObjPool.ReplacePool(TileMapManager.player);
        TileMapManager.player = null;
    }

    /// <summary>
    /// Picks the stage class from the TileMapTable resource under TileMap/; a missing resource or a
    /// scene type outside the five handled does nothing.
    /// </summary>
    public static void ChangeStage(string _tileMapName, EventArgs _stageArgs = null)
    {
        TileMapTable tileMapTable = Resources.Load<TileMapTable>("TileMap/" + _tileMapName);
        if (tileMapTable != null)
        {
            if (tileMapTable.sceneType == SceneType.Combat)
            {
                ChangeStage<DungeonStage>(_tileMapName, _stageArgs);
            }
            else if (tileMapTable.sceneType == SceneType.Town)
            {
                ChangeStage<TownStage>(_tileMapName, _stageArgs);
            }
            else if (tileMapTable.sceneType == SceneType.Challenge)
            {
                ChangeStage<ChallengeStage>(_tileMapName, _stageArgs);
            }
            else if (tileMapTable.sceneType == SceneType.SecretArea)
            {
                ChangeStage<SecretAreaStage>(_tileMapName, _stageArgs);
            }
            else if (tileMapTable.sceneType == SceneType.ClimbingTower)
            {
                ChangeStage<ClimbingTowerStage>(_tileMapName, _stageArgs);
            }
        }
    }

    /// <summary>
    /// Fresh args keep only last x,y and dropout; the destination is townTileMapName or, when
    /// empty, lastTileMapName. Requires stageArgs to be a StageParam.
    /// </summary>
    public virtual void ToTownScene(bool _dropout = false)
    {
        StageParam old = GetStageArgs<StageParam>();
        string townscene = old.townTileMapName;
        //小镇传送口为空时取最近一次通关的小镇节点
        if (string.IsNullOrEmpty(townscene))
        {
            townscene = old.lastTileMapName;
        }

        StageParam newArgs = new StageParam(old.lastX, old.lastY);
        newArgs.dropout = _dropout;
        ChangeStage(townscene, newArgs);
        FollowCamera.Instance.OpenMotionBlur(false);
    }

    /// <summary>
    /// Reuses the current args, so the reloaded map sees gameStart false and 0,0, and
    /// OnCreatePlayer then picks a random entry point if the map lists any.
    /// </summary>
    public virtual void RestartScene()
    {
        //当前地图重转
        StageParam old = GetStageArgs<StageParam>();        
        old.gameStart = false;
        old.x = 0;
        old.y = 0;
        ChangeStage(this.tileMapName, old);
    }

    /// <summary>
    /// Requires stageArgs to be a StageParam; otherwise args is null and the access throws.
    /// </summary>
    public string GetLastTileMapName()
    {
        StageParam args = GetStageArgs<StageParam>();
        return args.lastTileMapName;
    }

    ParticleCtrl indicator;
    /// <summary>
    /// Reuses one pooled indicator, setting its layer and moving it to the cell's point under the
    /// tile map.
    /// </summary>
    public void ShowIndicator(int _x, int _y)
    {
        Vector3 point = Utils.CoordinationToPoint(_x, _y);
        if (indicator == null)
        {
            indicator = ParticlePool.Instance.GetObject("Prefabs/Effect/Indicator");
        }
        indicator.SetObstacleLayer(_x,_y, CanvasWeight.Weight1);
        indicator.duration = Mathf.Epsilon;
        indicator.TurnOn = true;
        Utils.SetTransParent(indicator.gameObject, tileMapMng.tileMap.gameObject);
        indicator.transform.position = point;
    }

    /// <summary>
    /// Returns the indicator to the pool and clears the field, so the next ShowIndicator fetches a
    /// new one.
    /// </summary>
    public void HideIndicator()
    {
        PoolCtrl.Revert(indicator);
        indicator = null;
    }

    //场景中断
    public void Interrupt(bool _interrupt)
    {
        // Pauses or resumes the running update and sets filterEvent on every UI camera to match;
        // OnInitScene resets the cameras to false.
        this.interrupt = _interrupt;
        BetterList<UICamera> listCamera = UICamera.list;
        for (int i = 0; i < listCamera.size; ++i)
        {
            listCamera[i].filterEvent = _interrupt;
        }
    }

    /// <summary>
    /// 停止雷球
    /// </summary>
    /// <param name="_stop"></param>
    public virtual void StopThingNode(bool _stop)
    {
    }

    /// <summary>
    /// Null when stageArgs is not of type T.
    /// </summary>
    public T GetStageArgs<T>() where T : EventArgs
    {
        return stageArgs as T;
    }

    /// <summary>
    /// Requires tileMapMng to exist.
    /// </summary>
    public bool HasRepeatScene()
    {
        return tileMapMng.tileMapTable.repeatScene;
    }

    public virtual void DropToScene(string _sceneName)
    {
    }

    #region LifeCycle 
    /// <summary>
    /// Opens the loading window, then waits one frame before running the base change-stage logic.
    /// </summary>
    protected override void EnterChangeStageState(State _from, State _to, Event _event)
    {//场景加载中，进入下一场景
        UIManager.Instance.OpenWindow<LoadingWindow>(false);
        TimerManager.StartFramer(1, TimeMode.Once, () =>
        {
            base.EnterChangeStageState(_from, _to, _event);
        });
    }

    /// <summary>
    /// Both paths unregister events, stop audio, hide the indicator and tear down the manager. A
    /// restart also destroys the player; a normal change keeps the player, saves first, disables
    /// saving until the next OnBuildScene, unloads unused assets and calls CloseAllWnd with
    /// LoadingWindow.
    /// </summary>
    protected override void OnDestroyStage(bool _restart, Action _complete)
    {
        UnRegisterEvent();
        AudioSourceManager.Instance.TurnOff();
        HideIndicator();
        if (_restart) //重新开始游戏
        {
            if (tileMapMng != null)
            {
                tileMapMng.Destory();
                // SuppressFinalize only affects finalization; the manager's own cleanup is done by
                // Destory.
                GC.SuppressFinalize(tileMapMng);
            }
            tileMapMng = null;
            DestroyPlayer();
        }
        else
        {
            //进入下一场景
            //数据保存
            GameDataManager.Instance.SaveData();
            GameDataManager.canSave = false;
            if (tileMapMng != null)
            {
                tileMapMng.Destory();
                GC.SuppressFinalize(tileMapMng);
            }
            tileMapMng = null;
            Resources.UnloadUnusedAssets();
            UIManager.Instance.CloseAllWnd("LoadingWindow");
        }

        // The mask object is destroyed in both cases before the base teardown runs.
        if (tileMapMask != null)
        {
            GameObject.Destroy((tileMapMask).gameObject);
            tileMapMask = null;
        }
        base.OnDestroyStage(_restart, _complete);
    }
    #endregion
}
