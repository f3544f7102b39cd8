extern alias server;
using System;
using UnityEngine;
using Xunit;

// The system window's paths as the player's touches take them: the CD key, the rank, the cloud save, the update gift
// (against the web server's stand-in), the settings kept over a restart, the account bind and the guide.
public class SystemTests
{
    [Fact]
    public void AnEmptyOrAnUnknownCdKeyIsRefused()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            OpenSystem();
            Click("SystemWindow.OnClickMail");
            UseKey("", "Enter a code first.");
            UseKey("ABC123", "This code cannot be used.");
            Assert.Equal(0, IapManager.GetInst().money);
        });
    }

    [Fact]
    public void TheRankTakesANameThenListsThePlayersScore()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            PlayerInfo.instance.highestFloor = 3;
            PlayerInfo.instance.towerMaxLevel = 3;
            Click("MinMapWindow.OnClickTower", "TowerWindow.OnClickRank");
            Name("A", "A name has 2 to 8 characters.");
            Name("Ayla", "The name is registered.");
            Click("TowerWindow.OnClickRank");
            Shows("label mLabMyRank: 1");
            Assert.Contains("label mScroll/0/mLabName: Ayla\n  label mScroll/0/mLabPoint: 3", Program.Screen().Replace("\r", ""));
            Assert.Equal("clicked RankWindow/mScroll/0", Program.Click("RankWindow/mScroll/0", "RankItemUI.OnClickViewPlayer"));
            Shows("label mLabWujin: 3");
        });
    }

    // Bound to an account, up once (not twice within ten minutes); a step; down again: leaving saves nothing over it,
    // and the restarted game stands where the upload left it.
    [Fact]
    public void ACloudSaveComesBackAfterARestart()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            IapManager.GetInst().bindiCloud = 1;
            OpenSystem();
            Click("SystemWindow.OnClickUp", "ConfirmWindow.OnClickOk");
            Shows("The save is uploaded.");
            Click("SystemWindow.OnClickUp");
            Shows("Try again in ten minutes.");
            Click("SystemWindow.OnClickClose", "MainWindow/mTrWalkOp/btn1");
            Shows("player at 3,8");
            OpenSystem();
            Click("SystemWindow.OnClickDown", "ConfirmWindow.OnClickOk");
            Shows("The save is downloaded.");
            Relaunch();
            Assert.Contains("player at 2,8", Program.Screen());
        });
    }

    // On mobile data the upload asks first (notice 88) and then sends; a new install signed in to the same account
    // takes the bound game, asks again, downloads it and starts where the upload left it.
    [Fact]
    public void OnMobileDataTheUploadAsksAndTheSaveComesBackOnANewInstall()
    {
        ServerTests.WithServer(null, s => OnMobileData(() =>
        {
            TestGame.NewPlayer();
            OpenSystem();
            Click("SystemWindow.OnClickBindiCloud", "ShareSDKBindWindow.OnClickQQ");
            Shows("Bind this game to the account");
            Click("ConfirmWindow.OnClickOk");
            Shows("The game is bound to the account.");
            Click("SystemWindow.OnClickClose", "MainWindow/mTrWalkOp/btn1");
            Shows("player at 3,8");
            OpenSystem();
            Click("SystemWindow.OnClickUp", "ConfirmWindow.OnClickOk");
            Shows("You are on mobile data. Go on?");
            Click("ConfirmWindow.OnClickOk");
            Shows("The save is uploaded.");

            TestGame.NewInstall();
            Program.CreateScene();
            Shows("[LoginWindow]");
            Click("LoginWindow.OnClickSystem", "StartSystemWindow.OnClickiCloud", "ShareSDKBindWindow.OnClickQQ");
            Shows("A game is bound to this account.");
            Click("ConfirmWindow.OnClickOk");
            Shows("replaced by the bound one");
            Click("ConfirmWindow.OnClickOk");
            Shows("You are on mobile data. Go on?");
            Click("ConfirmWindow.OnClickOk");
            Shows("The save is downloaded.");
            Relaunch();
            Assert.Contains("player at 3,8", Program.Screen());
        }));
    }

    // On mobile data the secret area's rank board, once a name is registered, asks first (notice 127), then opens.
    [Fact]
    public void OnMobileDataTheRankBoardAsksThenOpens()
    {
        ServerTests.WithServer(null, s => OnMobileData(() =>
        {
            TestGame.NewPlayer();
            TestGame.ChoiceDone(70, "label mLabMiJingStone");
            Click("FamWindow.OnClickRank");
            Name("Ayla", "The name is registered.");
            Click("FamWindow.OnClickRank");
            Shows("You are on mobile data. Open the rank board?");
            Assert.DoesNotContain("[RankWindow]", Program.Screen());
            Click("ConfirmWindow.OnClickOk");
            Shows("label mLabMyRank: 1");
        }));
    }

    // On the login screen of a new install there is no save to send: the upload answers at once, each time.
    [Fact]
    public void AnUploadWithNothingToSendAnswersEachTime()
    {
        TestGame.NewInstall();
        Program.CreateScene();
        Shows("[LoginWindow]");
        Click("LoginWindow.OnClickSystem");
        for (int i = 0; i < 2; i++)
        {
            Click("StartSystemWindow.OnClickUp");
            TestGame.Until(() => !Program.Screen().Contains("[WaitForLoadingWindow]"));
        }
    }

    // A save of the last version in a game updated since: the gift, once; and the server's newer version is announced.
    [Fact]
    public void AnUpdateBringsItsGiftOnceAndANewerVersionIsAnnounced()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            s.version = "999";
            Relaunch(() => GameParamData.Instance.gameVersion++);
            Shows("[VersionUpdateWindow]");
            Shows("A new version of the game is out.");
            Click("VersionUpdateWindow.OnClickAward");
            TestGame.Until(() => !IapManager.GetInst().hasVersionAward);
            Assert.Equal(50, IapManager.GetInst().money);
            Assert.Equal("0", ServerTests.Ask("update_gift.php?").text);
        });
    }

    [Theory]
    [InlineData("SystemWindow/mTogMusic", "toggle mTogMusic: off")]
    [InlineData("SystemWindow/mTogSound", "toggle mTogSound: off")]
    [InlineData("SystemWindow/mTogClick", "toggle mTogClick: on")]
    [InlineData("SystemWindow.OnClickChangeDirection", "label mLabDirection: Pad on the right")]
    [InlineData("SystemWindow.OnClickLanguage LanguageChooseWindow/Korean", "label mLabLanguage: Korean")]
    public void ASettingIsKeptOverARestart(string _clicks, string _shown)
    {
        TestGame.NewPlayer();
        try
        {
            OpenSystem();
            Click(_clicks.Split(' '));
            Relaunch();
            OpenSystem();
            Shows(_shown);
        }
        finally
        {
            TestGame.NewInstall();
        }
    }

    // The sign-in stand-in's account binds the game at the server, which then finds the game under that account.
    [Fact]
    public void TheBindKeepsTheGameUnderTheSignedInAccount()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            OpenSystem();
            Click("SystemWindow.OnClickBindiCloud", "ShareSDKBindWindow.OnClickQQ");
            Shows("Bind this game to the account");
            Click("ConfirmWindow.OnClickOk");
            Shows("The game is bound to the account.");
            Assert.Contains("label mTrUp/Label: Cloud save", Program.Screen());
            string account = Environment.GetEnvironmentVariable("SHARESDK_USER_ID") ?? "local-user";
            Assert.Equal(MainGame.gameServerID + "|" + MainGame.edsKey, ServerTests.Ask("sync_account.php?", "type", "1", "login", account).text);
        });
    }

    // Opening the window checks the guide; pressing its target ends the step and the next one shows.
    [Fact]
    public void AGuideStepEndsAtItsTargetAndTheNextShows()
    {
        TestGame.NewPlayer();
        OpenSystem();
        Shows("label mTrNotice/mLabInfo: Tap here to turn the music off or on.");
        Click("SystemWindow/mTogMusic");
        Shows("label mTrNotice/mLabInfo: Tap here to move by tapping the map in dungeons.");
        Click("SystemWindow/mTogClick");
        TestGame.Until(() => !Program.Screen().Contains("[GuideWindow]"));
    }

    static void Click(params string[] _targets)
    {
        foreach (string target in _targets)
            Assert.Equal("clicked " + target, Program.Click(target, null));
    }

    static void OnMobileData(Action _test)
    {
        string network = Environment.GetEnvironmentVariable("GAME_NETWORK");
        Environment.SetEnvironmentVariable("GAME_NETWORK", "carrier");
        try { _test(); }
        finally { Environment.SetEnvironmentVariable("GAME_NETWORK", network); }
    }

    // The system window, once its labels and toggles are set.
    static void OpenSystem()
    {
        Click("MinMapWindow.OnClickOpenSystem");
        Shows("label mLabDirection:");
    }

    static void Shows(string _text)
    {
        TestGame.Until(() => Program.Screen().Contains(_text));
    }

    static void UseKey(string _key, string _notice)
    {
        Program.Type("CdKeyWindow/mInput", _key);
        Click("CdKeyWindow.OnClickUse");
        Shows(_notice);
    }

    static void Name(string _name, string _notice)
    {
        Program.Type("NameInputWindow/mInputNum", _name);
        Click("NameInputWindow.OnClickOk");
        Shows(_notice);
    }

    // The player leaves (the game saves) and starts the game again; atLogin runs at the login screen.
    static void Relaunch(Action _atLogin = null)
    {
        PlayerLoop.ApplicationPause(true);
        TestGame.ClearScene();
        Program.CreateScene();
        Shows("[LoginWindow]");
        _atLogin?.Invoke();
        Click("LoginWindow.OnClickStart");
        TestGame.InMap();
    }
}
