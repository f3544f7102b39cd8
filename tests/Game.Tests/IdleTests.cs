extern alias server;
using System.Linq;
using Xunit;

// Rewarded ads and idling in a town past the first floor: the town town2 (layer 2) raises highestFloor on entering, as
// the game raises it; no map of the first floor leads there yet, so the tests go there as its portal would.
public class IdleTests
{
    static void InTown2()
    {
        PlayerStage.ChangeStage("town2", new StageParam(2, 8));
        TestGame.Until(() => Shows("stage TownStage, map town2 (River Town), player at 2,8") && Program.Screen().Contains("label level:"));
        Assert.Equal(2, PlayerInfo.instance.highestFloor);
    }

    static bool Shows(string line)
    {
        return Program.Screen().Split('\n').Any(l => l.Trim() == line);
    }

    // The town's ad button: an ad watched pays gems and gold and starts the wait, a press in the wait is refused and pays
    // nothing, and the button goes at the day's limit.
    [Fact]
    public void AnAdFromTheTownPaysAndThePressInTheWaitIsRefused()
    {
        TestGame.NewPlayer();
        InTown2();
        IapManager iap = IapManager.GetInst();
        int money = iap.money, gold = PlayerInfo.instance.gold;
        Assert.True(Shows("label mTrAds/mLabAdCD: Watch"));

        Program.Click("MainWindow.OnClickAds", null);
        TestGame.Until(() => iap.adRewardCount == 1 && Shows("label mTrRoot/ResourcesAchieveUI(Clone)/infoLab: [ffb545]Gems +20[-]"));
        Assert.Equal((money + 20, gold + 100), (iap.money, PlayerInfo.instance.gold));
        Assert.Matches("label mTrAds/mLabAdCD: 0:(09|10)", Program.Screen());

        Program.Click("MainWindow.OnClickAds", null);
        TestGame.Until(() => Program.Screen().Contains("mLabInfo: The next ad is not ready yet."));
        Program.RunFor(0.5f);
        Assert.Equal((1, money + 20), (iap.adRewardCount, iap.money));

        iap.adRewardCount = 10;
        Assert.DoesNotContain("mLabAdCD", Program.Screen());
    }

    // Idling in the window: a locked zone and triple turns without the gems are refused; each turn of the Old Mine (cd
    // 5 s, 20 gold, the first with an extra 50) is paid when its cd runs out, tripled while triple turns last, and moves
    // the count left; after the last the idle summary opens.
    [Fact]
    public void IdlingPaysATurnEachCdAndTheLastOpensTheSummary()
    {
        TestGame.NewPlayer();
        InTown2();
        IapManager.GetInst().hangupAddCount = 2 - 80; // two turns to idle
        int money = IapManager.GetInst().money;
        Program.Click("MinMapWindow.OnClickOpenHangUp", null);
        TestGame.Until(() => Shows("label mLabLeftCount: 1"));

        Program.Click("HangUpWindow/mScroll/2", "HangUpItemUI.OnClickSelect");
        TestGame.Until(() => Program.Screen().Contains("mLabInfo: This zone opens at floor 3."));
        Program.Click("HangUpWindow.OnClickTriple", null);
        TestGame.Until(() => Shows("label mLabInfo: Spend 50 gems for 20 triple turns?"));
        Program.Click("ConfirmWindow.OnClickOk", null);
        TestGame.Until(() => Program.Screen().Contains("mLabInfo: Not enough gems."));
        Assert.Equal((money, 0), (IapManager.GetInst().money, PlayerInfo.instance.hangUpTripleCount));

        PlayerInfo.instance.hangUpTripleCount = 1;
        int gold = PlayerInfo.instance.gold;
        TestGame.Until(() => Shows("label mLabLeftCount: 0"));
        Assert.Equal((gold + 3 * 20 + 50, 0), (PlayerInfo.instance.gold, PlayerInfo.instance.hangUpTripleCount));
        TestGame.Until(() => Shows("label mLabTitile: Idle rewards"));
        Assert.True(Shows("label mLabGold: 80"));
        Assert.Equal(gold + 80 + 50, PlayerInfo.instance.gold);
    }

    // Time away on the server's clock is paid at the coming back: a turn of the zone each cd (the Old Mine: 5 s, 20
    // gold, the first with an extra 50), tripled while triple turns last, and no more turns than the cap (80).
    [Fact]
    public void TimeAwayPaysATurnEachCdUpToTheCap()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            TestGame.Until(() => MainGame.Instance.wwwLoginTime > 0);
            InTown2();
            PlayerInfo.instance.hangUpTripleCount = 2;
            int gold = PlayerInfo.instance.gold;

            Away(s, 32);
            Assert.True(Shows("label mLabTitile: While you were away"));
            Assert.True(Shows("label mLabGold: 200"));
            Assert.Equal((gold + 200 + 50, 0), (PlayerInfo.instance.gold, PlayerInfo.instance.hangUpTripleCount));
            Program.Click("HangUpAwardWindow.OnClickClose", null);

            Away(s, 3600);
            Assert.True(Shows("label mLabGold: 1600"));
        });
    }

    static void Away(server::GameServer s, int seconds)
    {
        Program.Execute("pause", System.IO.TextWriter.Null);
        s.clockShift += seconds;
        Program.Execute("resume", System.IO.TextWriter.Null);
        TestGame.Until(() => Program.Screen().Contains("[HangUpAwardWindow]"));
    }
}
