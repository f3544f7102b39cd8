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
}
