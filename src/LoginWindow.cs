/*
 * Login screen that shows the game version and, on start, loads saved data and checks it before
 * entering the game. Each failing check shows a confirm dialog and returns. Most of those dialogs
 * clear the game data, and all of them reset the enter flag so Start works again. When every check
 * passes, the save is tied to the version and server ID, and the game moves to role creation or to
 * the saved map. Startup calls follow.
 */
using UnityEngine;

public class LoginWindow : MyWindow {
    [SerializeField]
    private UILabel mLabVersion;
    /// <summary>
    /// Blocks repeated Start clicks; set at the start of OnClickStart and cleared only by the
    /// dialogs of failed checks.
    /// </summary>
    private bool enter;
    #region 生命周场

    protected override void OnOpenWindow()
    {
        enter = false;
      
        // Same format as the launch screen: 215 is shown as "ver2.15".
        mLabVersion.text = "ver"+(GameParamData.Instance.gameVersion/100) + "." + ((GameParamData.Instance.gameVersion%100).ToString("00"));
    }
   
    #endregion

    public void OnClickStart()
    {
        if (enter) return;
        enter = true;
        // The data must be loaded first, since every check below reads bag, player or purchase
        // state from it.
        GameDataManager.Instance.InitGameData();

        // A save written by a newer game version blocks login and clears the data.
        if (IapManager.GetInst().nowVersion > GameParamData.Instance.gameVersion)
        {
            GameNotice.ShowConfrimWindow(211, (a) => { GameDataManager.Instance.ClearGameData(); enter = false; });
            return;
        }

        // Keys are compared only when both are non-empty and the fileSaveing pref is 0; its
        // default of 1 skips this check.
        if (!string.IsNullOrEmpty(MainGame.saveKey) && !string.IsNullOrEmpty(IapManager.fileKeyValue) &&
            PlayerPrefs.GetInt("fileSaveing", 1) == 0 && MainGame.saveKey != IapManager.fileKeyValue)
        {
            GameNotice.ShowConfrimWindow(210, (a) => { GameDataManager.Instance.ClearGameData(); enter = false; });
            return;
        }

        // Counts items with configId 34023 in the bag plus those equipped; more than one blocks
        // login without clearing data.
        if (BagManager.GetInst().GetItemList(_equip => _equip.configId == 34023, false).Count + PlayerInfo.instance.GetEquipCountByConfigID(34023) > 1)
        {
            GameNotice.ShowConfrimWindow(222, (a) => { enter = false; });
            return;
        }

        // Any basic main-player property at or above 10000 logs the error and clears the data.
        for(int i = 0; i < GameUtils.mainPlayerPropertys.Length; ++i)
        {
            if(PlayerInfo.instance.GetProperty(GameUtils.mainPlayerPropertys[i], PropertyPart.basics)>=10000)
            {
                AssetLoader.Instance.SendZuoBiLog("mainPlayerPropertys error");
                GameNotice.ShowConfrimWindow(222, (a) => { GameDataManager.Instance.ClearGameData(); enter = false; });
                return;
            }
        }

        // Above tower level 5, the save must have more than 5 handbooks and handbook 23 opened.
        if(PlayerInfo.instance.towerMaxLevel>5)
        {
            if (HandbookManager.GetInst().GetHandBookCount() <= 5 || !HandbookManager.GetInst().HasOpenHandBook(23))
            {
                AssetLoader.Instance.SendZuoBiLog("tower level 2 !!");
                GameNotice.ShowConfrimWindow(222, (a) => { GameDataManager.Instance.ClearGameData(); enter = false; });
                return;
            }
        }

        // Applies only when sumMoney is at most 11000; for example sumMoney 1000 and
        // sumViewAddCount 10 allow money up to 1000 + 40 + 15000 = 16040.
        if(IapManager.GetInst().sumMoney <= 11000 && IapManager.GetInst().money > IapManager.GetInst().sumMoney + IapManager.GetInst().sumViewAddCount*4 + 15000)
        {
            GameNotice.ShowConfrimWindow(210, (a) => { GameDataManager.Instance.ClearGameData(); enter = false; });
            return;
        }

        // The first login binds the player data to the current server ID; a later mismatch clears
        // the data. The purchase data below follows the same rule.
        if (string.IsNullOrEmpty(PlayerInfo.instance.edsKeyPlayerID))
        {
            PlayerInfo.instance.edsKeyPlayerID = MainGame.gameServerID;
        }
        else if (PlayerInfo.instance.edsKeyPlayerID != MainGame.gameServerID)
        {
            GameNotice.ShowConfrimWindow(210, (a) => { GameDataManager.Instance.ClearGameData(); enter = false; });
            return;
        }

        if (string.IsNullOrEmpty(IapManager.GetInst().edsKeyPlayerID))
        {
            IapManager.GetInst().edsKeyPlayerID = MainGame.gameServerID;
        }else if(IapManager.GetInst().edsKeyPlayerID != MainGame.gameServerID)
        {
            GameNotice.ShowConfrimWindow(210, (a) => { GameDataManager.Instance.ClearGameData(); enter = false; });
            return;
        }

        // Any level 9 or higher equipment, in the bag or equipped, blocks login while highestFloor
        // is below 10, without clearing data.
        if (BagManager.GetInst().GetItemList(a => a.commonType == ComonIconInfoType.equip && a.level >= 9,true).Count + PlayerInfo.instance.GetEquipCountByLevel(9) > 0 && PlayerInfo.instance.highestFloor < 10)
        {
            GameNotice.ShowConfrimWindow(222, (a) => { enter = false; });
            return;
        }

        MainGame.Instance.LoginWWWServer();
        
        //存档版本号修改
        IapManager.GetInst().nowVersion = GameParamData.Instance.gameVersion;
        
        //直接开始游戏
        //战场场景
        SceneDataManager sceneMgr = SceneDataManager.GetInst();
        // A new player, with no saved scene yet, creates the character first.
        if (sceneMgr.curScene == null)
        {
            Stage.ChangeStage<CreateRoleStage>();
        }
        else
        {
            StageParam param = new StageParam(sceneMgr.curScene);
            param.gameStart = true;

            PlayerStage.ChangeStage(sceneMgr.startTileMap, param);
        }
        IapManager.GetInst().TestZuoBi();

        TapDB.onStart("YOUR_TAPDB_APP_ID", "TapTap", IapManager.GetInst().nowVersion.ToString());
        TapDB.setUser(MainGame.gameServerID);
        
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                AssetLoader.Instance.HasGameData((b) =>
                {
                    if (!b)
                    {
                        AssetLoader.Instance.UploadingGamedata(null, null);
                    }
                });
        }
    }

    //系统设置
    public void OnClickSystem()
    {
        UIManager.Instance.OpenWindow<StartSystemWindow>();
    }

    //心愿单
    public void OnClickDraviLix()
    {
        UIManager.Instance.OpenWindow<DraviLixWindow>();
    }

}
