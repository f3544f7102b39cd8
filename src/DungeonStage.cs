/*
 * StageParam carries positions, tile map names, challenge and tower data and the round type
 * between stages. It is filled from the stage being left or from a server CurScene message.
 * DungeonStage drives the turn loop through Round and routes direction input into the player's own
 * round. It listens for attribute, turn, auto-combat and kill-all events. It also turns auto
 * combat off after 500 real seconds in training maps and pays a once-per-wave bonus of experience
 * and gold.
 */
using System;
using UnityEngine;

public class StageParam : EventArgs
{
    public int x;
    public int y;
    public int lastX;
    public int lastY;
    public string lastTileMapName;
    public string townTileMapName;
    public string openArea;
    public bool dropout;
    public int? lastPortalId;
    public int? destroylastPortalId;
    public bool isPass;
    public int challengeId;
    public bool gameStart;
    public int towerLevel;
    public int curRound ;

    /// <summary>
    /// Loads the last tile map's table from Resources on every read. It is true only when that
    /// table exists and is not a town scene.
    /// </summary>
    public bool isCombat
    {
        get
        {
            TileMapTable tileMapTable = Resources.Load<TileMapTable>("TileMap/" + lastTileMapName);
            if (tileMapTable != null)
            {
                return tileMapTable.sceneType != SceneType.Town;
            }
            return false;
        }
    }

    /// <summary>
    /// Fills the return data from the live stage. Leaving town snapshots HP and MP and takes the
    /// town map and player cell. Moving between dungeons copies the town map and return cell from
    /// the current dungeon's arguments. The current map is the fallback when no town map was
    /// stored.
    /// </summary>
    public StageParam(int _x = 0, int _y = 0)
    {
        x = _x;
        y = _y;
        if (PlayerStage.Instance != null)
        {
            lastTileMapName = PlayerStage.Instance.tileMapName;
            if (Stage.GetCurStageType() == StageType.TownStage)
            {
                PlayerInfo.instance.lastHp = PlayerInfo.instance.hp;
                PlayerInfo.instance.lastMp = PlayerInfo.instance.mp;
            }
            if (Stage.GetStage<TownStage>() != null)
            {
                townTileMapName = PlayerStage.Instance.tileMapName;
                Player player = PlayerStage.Instance.player;
                if (player != null)
                {
                    lastX = player.xPos;
                    lastY = player.yPos;
                }
            }
            else
            {
                DungeonStage dungeonStage = Stage.GetStage<DungeonStage>();
                if (dungeonStage != null)
                {
                    StageParam param = dungeonStage.GetStageArgs<StageParam>();
                    if (param != null)
                    {
                        townTileMapName = param.townTileMapName;
                        if (string.IsNullOrEmpty(townTileMapName))
                        {
                            townTileMapName = lastTileMapName;
                        }
                        lastX = param.lastX;
                        lastY = param.lastY;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A zero lastPortal from the server means no portal and is stored as null. A null message
    /// leaves every field at its default.
    /// </summary>
    public StageParam(NFMsg.CurScene _curScene)
    {
        if (_curScene != null)
        {
            x = _curScene.playerXPos;
            y = _curScene.playerYPos;
            lastX = _curScene.lastX;
            lastY = _curScene.lastY;
            lastTileMapName = _curScene.lastTilemapName;
            townTileMapName = _curScene.townTilemapName;
            challengeId = _curScene.challengeId;
            curRound = _curScene.curRound;
            if (_curScene.lastPortal == 0)
            {
                lastPortalId = null;
            }
            else
            {
                lastPortalId = _curScene.lastPortal;
            }
        }
    }
}

public class ReStart : EventArgs
{

}

public class DungeonStage : PlayerStage {
    /// <summary>
    /// One Round instance lives for the whole stage; it is started in OnRunStart, run each frame
    /// and destroyed with the stage.
    /// </summary>
    protected Round round = new Round();
    protected DungeonInputListener dungenonListener;
    /// <summary>
    /// While true, OnRunUpdate skips round.Run; OnInitScene clears it.
    /// </summary>
    protected bool stop = false;
    /// <summary>
    /// Guards OnSettlemenTarinAward so a wave pays out only once until the flag is cleared again.
    /// </summary>
    protected bool mHasLevelAward = false;
    /// <summary>
    /// Real time when the auto-combat countdown began; zero means no countdown is running.
    /// </summary>
    float mAoToTimeStart = 0;

    /// <summary>
    /// Clears the award guard, builds the scene without its callback, starts combat on the tile
    /// map, then reports completion two frames later.
    /// </summary>
    protected override void OnBuildScene( Action _complete )
    {
        mHasLevelAward = false;
        base.OnBuildScene( null );
        PlayerStage.tileMapMng.StartCombat();
        if ( _complete != null ) {
            TimerManager.StartFramer( 2, TimeMode.Once, () => {
                _complete();
            } );
        }
    }
    
    /// <summary>
    /// Challenge stages get no slave. On a fresh start every battle slave is refilled and the first
    /// is used. When gameStart is set, the one matching nowBattleID is used. CreateSlave can
    /// receive null when nothing matches.
    /// </summary>
    protected override void OnCreateSlave()
    {
        if(stageType == StageType.ChallengeStage) return;
        var param = stageArgs as StageParam;
        SlaveInfo playerInfo = null;
        var slaveInfos = PlayerInfo.instance.GetBattleSlaves();
        if (!param.gameStart)
        {
            for (int i = 0; i < slaveInfos.Count; i++)
            {
                slaveInfos[i].hp = slaveInfos[i].maxHp;
                slaveInfos[i].mp = slaveInfos[i].maxMp;
                if (playerInfo == null)
                {
                    playerInfo = slaveInfos[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < slaveInfos.Count; i++)
            {
                if (slaveInfos[i].id == PlayerInfo.instance.nowBattleID)
                {
                    playerInfo = slaveInfos[i];
                    break;
                }
            }
  
        }
        CreateSlave(playerInfo);
    }

    /// <summary>
    /// Direction moves and presses both go to OnDirectionOpMove. The listener shares the tile map
    /// manager and this stage's Round.
    /// </summary>
    protected override void OnInitScene( Action _complete ) {
        stop = false;
        dungenonListener = new DungeonInputListener( player );
        dungenonListener.tileMapMng = PlayerStage.tileMapMng;
        dungenonListener.round = round;
        player.actionDirectionOpMove += OnDirectionOpMove;
        player.actionDirectionOpPress += OnDirectionOpMove;
        RegisterEvent( GeneratorType.PlayerAttribute, OnActorAttrChange );
        RegisterEvent(GeneratorType.TurnRound, OnTurnRound);
        RegisterEvent(GeneratorType.AotoCombatChange, OnAotoCombatChange);
        RegisterEvent(GeneratorType.KillAllMob, OnKillAllMob);
        base.OnInitScene( _complete );
    }

    /// <summary>
    /// gameStart makes the opposing side act first; otherwise the player does. In training maps the
    /// robot check is on and the 500-second auto-combat countdown starts.
    /// </summary>
    protected override void OnRunStart()
    {
        StageParam param = stageArgs as StageParam;
        if (param != null && param.gameStart)
        {
            round.Start(player, RoundType.OppositeRound, new DungeonCheck());
        }
        else
        {
            round.Start(player, RoundType.OneselfRound, new DungeonCheck());
        }
        if(GameUtils.IsTrian())
        {
            IapManager.GetInst().OnCheckRobot(true);
            mAoToTimeStart = Time.realtimeSinceStartup;
            SetAutoCombat(PlayerInfo.instance.isAotoCombat);
        }
        else
        {
            IapManager.GetInst().OnCheckRobot(false);
            mAoToTimeStart = 0;
        }
        // A positive heiAnState at start reopens the mask window.
        bool hasHeiAn = PlayerInfo.instance.heiAnState > 0;
        if (hasHeiAn)
        {
            UIManager.Instance.OpenWindow<MaskWindow>(false);
        }
    }

    /// <summary>
    /// Unity pause callback. Pausing stops the countdown and resuming restarts it, so the 500
    /// seconds start again after each resume.
    /// </summary>
    void OnApplicationPause(bool _isPause)
    {
        if (PlayerInfo.instance!= null && PlayerInfo.instance.isAotoCombat && GameUtils.IsTrian())
        {
            if (_isPause)
            {
                mAoToTimeStart = 0;
                return;
            }
            mAoToTimeStart = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Clears heiAnState, anchorageRount and the HeBingImpact round count, stops the "shuidi" music
    /// and the gray camera, and unhooks direction input before the round is destroyed.
    /// </summary>
    protected override void OnDestroyStage( bool _restart, Action _complete ) {
        PlayerInfo.instance.heiAnState = 0;
        PlayerInfo.instance.anchorageRount = 0;
        HeBingImpact.roundCount = 0;
        AudioSourceManager.Instance.StopBGM("shuidi");
        FollowCamera.Instance.OpenGray(false);
        player.actionDirectionOpMove -= OnDirectionOpMove;
        player.actionDirectionOpPress -= OnDirectionOpMove;
        if ( round != null ) { 
            round.Destroy();
        }
        HurtTextCtrl.Clear();
        base.OnDestroyStage( _restart, _complete );
    }

    /// <summary>
    /// The input listener and hurt text update before the base, and the round advances last unless
    /// stopped.
    /// </summary>
    protected override void OnRunUpdate()
    {
        if ( dungenonListener != null ) {
            dungenonListener.Update();
        }
        HurtTextCtrl.Update();
        base.OnRunUpdate();
        if ( round != null && !stop ) {
            round.Run();
        }
        // After 500 real seconds of countdown, auto combat is switched off and the countdown
        // cleared. A notice is shown only when no sword is equipped.
        if(mAoToTimeStart > 0 && Time.realtimeSinceStartup - mAoToTimeStart > 500)
        {
            mAoToTimeStart = 0;
            PlayerInfo.instance.isAotoCombat = false;
            var itemSwordInfo = PlayerInfo.instance.GetEquip(ItemSubType.Sword);
            if (itemSwordInfo == null)
            {
                GameNotice.ShowNotcie(200);
            }
        }
    }

    public T GetCurRound<T>() where T : RoundBase
    {
        return round.GetCurRound<T>();
    }

    public RoundType GetCurRoundType()
    {
        return round.roundType;
    }

    /// <summary>
    /// Writes the new round type into the stage arguments before switching, so curRound follows the
    /// live round.
    /// </summary>
    public void ChangeRound(RoundType _roundType)
    {
        var param = stageArgs as StageParam;
        if(param != null)
        {
            param.curRound = (int)_roundType;
        }
        round.ChangeRound( _roundType, roundTypeChange );
    }

    public void SetRound(RoundType _roundType)
    {
        round.SetRound(_roundType);
    }
    
    /// <summary>
    /// Moves only while the current round is the player's own round; in any other round input is
    /// ignored.
    /// </summary>
    protected void OnDirectionOpMove( MoveDirection _dir ) {
        OneselfRound round = this.round.GetCurRound<OneselfRound>();
        if ( round != null ) {
            round.Move( _dir );
        }
    }
    
    private void OnDrawGizmos() {
        if ( PlayerStage.tileMapMng != null ) {
            PlayerStage.tileMapMng.OnDrawGizmos();
        }
    }
    
    public override void DropToScene( string _sceneName ) {
        round.DropToScene( _sceneName );
    }
    
    /// <summary>
    /// Only PlayerInfo property-change events are handled; any other argument type is ignored.
    /// </summary>
    private void OnActorAttrChange( EventArgs _e )
    {
        var e = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if ( e == null ) {
            return;
        }
        switch ( e.param2.propertyName ) {
        case PropertyName.AoCombatCount:
            // Each one-step drop of AoCombatCount in training restarts the countdown, refreshes
            // auto mobs and settles the award. The guard is then cleared so the next wave can pay
            // again.
            if ( e.param2.intdelta == -1 && GameUtils.IsTrian() ) {
                mAoToTimeStart = Time.realtimeSinceStartup;
                PlayerStage.tileMapMng.RefreshAotoMob();
                OnSettlemenTarinAward();
                mHasLevelAward = false;
            }
            break;
        case PropertyName.HeiAnState:
            if (PlayerInfo.instance.heiAnState == 0)
            {
                UIManager.Instance.CloseWindow<MaskWindow>(false);
            }
            else
            {
                UIManager.Instance.OpenWindow<MaskWindow>(false);
            }
            break;
        // Only clears the gray camera when the counter reaches zero here; the counter itself is
        // lowered in OnTurnRound.
        case PropertyName.AnchorageRount:
            if (PlayerInfo.instance.anchorageRount == 0)
            {
                FollowCamera.Instance.OpenGray(false);
            }
            break;
        }
    }

    /// <summary>
    /// At the start of each player round, a positive anchorageRount drops by one, and the "shuidi"
    /// music stops once it reaches zero.
    /// </summary>
    private void OnTurnRound(EventArgs _e)
    {
        var e = _e as EventArgs<RoundType>;
        if (e == null)
            return;

        if (e.param1 == RoundType.OneselfRound)
        {
            if (PlayerInfo.instance.anchorageRount > 0)
            {
                PlayerInfo.instance.anchorageRount--;
                if(PlayerInfo.instance.anchorageRount <= 0)
                {
                    AudioSourceManager.Instance.StopBGM("shuidi");
                }
            }
        }
    }

    /// <summary>
    /// Passes the new auto-combat setting to the round and restarts the countdown only when it is
    /// switched on.
    /// </summary>
    private void OnAotoCombatChange(EventArgs _e)
    {
        SetAutoCombat(PlayerInfo.instance.isAotoCombat);
        if (PlayerInfo.instance.isAotoCombat)
        {
            mAoToTimeStart = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Killing every mob settles the award. A later AoCombatCount drop then finds the guard set and
    /// only clears it.
    /// </summary>
    private void OnKillAllMob(EventArgs _e)
    {
        OnSettlemenTarinAward();
    }
   
    /// <summary>
    /// Tower bonus is towerLevel * rate / 100 in integer math: floor 12 at rate 50 gives 12 * 50 /
    /// 100 = 6. Dungeon bonus applies only to maps whose LevelAwardData has isTrain 1, as base *
    /// rate / 100: 300 at rate 20 gives 60.
    /// </summary>
    private void OnSettlemenTarinAward()
    {
        if(!mHasLevelAward)
        {
            mHasLevelAward = true;
            if (stageType == StageType.ClimbingTowerStage)
            {
                int rateExp = PlayerInfo.instance.GetParam(SpecPropertyType.towerLevelExExpRate, SpecPropertyParamType.probability);
                if(rateExp > 0)
                {
                    PlayerInfo.instance.exp += PlayerInfo.instance.towerLevel * rateExp / 100;
                }
                int rateGold = PlayerInfo.instance.GetParam(SpecPropertyType.towerLevelExGoldRate, SpecPropertyParamType.probability);
                if(rateGold > 0)
                {
                    PlayerInfo.instance.gold += PlayerInfo.instance.towerLevel * rateGold / 100;
                }
            }
            else if (stageType == StageType.DungeonStage)
            {
                var levelAwardData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(tileMapName);
                if(levelAwardData != null && levelAwardData.isTrain == 1)
                {
                    if (levelAwardData.protectExTurnExp > 0)
                    {
                        int rateExp = PlayerInfo.instance.GetParam(SpecPropertyType.trainMobExExpRate, SpecPropertyParamType.probability);
                        if (rateExp > 0)
                        {
                            int addExp = (int)(levelAwardData.protectExTurnExp * rateExp / 100);
                            PlayerInfo.instance.exp += addExp;
                        }
                    }
                    if (levelAwardData.protectExTurnGold > 0)
                    {
                        int rateGold = PlayerInfo.instance.GetParam(SpecPropertyType.trainMobExGoldRate, SpecPropertyParamType.probability);
                        if (rateGold > 0)
                        {
                            int addGold = (int)(levelAwardData.protectExTurnGold * rateGold / 100);
                            PlayerInfo.instance.gold += addGold;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Forwards to the input listener; does nothing before OnInitScene creates it.
    /// </summary>
    public void UseItem(ItemInfo _itemInfo) {
        if ( dungenonListener != null ) {
            dungenonListener.UseItem( _itemInfo );
        }
    }

    public void SetFilterEvent( bool _filterEvent ) {
        if ( dungenonListener != null ) {
            dungenonListener.filterEvent = _filterEvent;
        }
    }

    public void SetAutoCombat( bool _auto ) {
        round.SetAutoCombat( _auto );
    }

    /// <summary>
    /// Preloads bullet and explosion particles for every mob on the map and for the battle slave.
    /// The slave is the one matching nowBattleID, or the first one when that id is zero, and is
    /// added only when its HP is above zero.
    /// </summary>
    protected override void OnPreLoad()
    {
        var mobList = PlayerStage.tileMapMng.GetMobInfoList();
        var slaveInfos = PlayerInfo.instance.GetBattleSlaves();
        SlaveInfo playerInfo = null;
        if (PlayerInfo.instance.nowBattleID != 0)
        {
            for (int i = 0; i < slaveInfos.Count; i++)
            {
                if (slaveInfos[i].id == PlayerInfo.instance.nowBattleID)
                {
                    playerInfo = slaveInfos[i];
                    break;
                }
            }
        }
        else if(slaveInfos.Count > 0)
        {
            playerInfo = slaveInfos[0];
        }

        if (playerInfo != null && playerInfo.hp > 0)
        {
            mobList.Add(playerInfo);
        }

        for (int i = 0; i < mobList.Count; i++)
        {
            ParticlePool.Instance.Preload(mobList[i].bullettPath);
            ParticlePool.Instance.Preload(mobList[i].bulletExplosionPath);
        }
    }
}
