using System.IO;
using System.Linq;
using Xunit;

// The collection and reward screens: the daily sign-in award through the web server stand-in, achievements, the story
// and the handbook.
public class CollectionTests
{
    static bool Shows(string line)
    {
        return Program.Screen().Split('\n').Any(l => l.Trim() == line);
    }

    // Reaching floor 3 asks the server for the day's sign-in: the window lists the days from today, and the claim pays
    // the day's reward (100 gold on day 1) once; a second claim is refused (its button hidden) and a coming back the
    // same day gives nothing, the next day is offered with that day first when the idle summary closes, and the first
    // coming back is a memory.
    [Fact]
    public void TheDaysSignInAwardIsClaimedOnceADay()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            TestGame.Until(() => MainGame.Instance.wwwLoginTime > 0);
            PlayerInfo.instance.highestFloor = 3;
            TestGame.Until(() => Shows("label mScroll/0/mTrAward/mLabBtnName: Claim"));
            Assert.True(Shows("label mScroll/0/mLabDay: Day 1") && Shows("label mScroll/6/mLabDay: Day 7"));
            int gold = PlayerInfo.instance.gold;

            Program.Click("SignAwardWindow/mScroll/0", "SignAwardItemUI.OnClickAward");
            TestGame.Until(() => !Program.Screen().Contains("mLabBtnName"));
            Assert.StartsWith("refused", Program.Click("SignAwardWindow/mScroll/0", "SignAwardItemUI.OnClickAward"));
            Program.RunFor(0.5f);
            Assert.Equal(gold + 100, PlayerInfo.instance.gold);

            Program.Click("SignAwardWindow.OnClickClose", null);
            Program.Execute("pause", TextWriter.Null);
            Program.Execute("resume", TextWriter.Null);
            Program.RunFor(1);
            Assert.DoesNotContain("[SignAwardWindow]", Program.Screen());
            string back = GameUtils.GetServerTime(MainGame.Instance.wwwLoginTime).ToString("yyyy-MM-dd");

            Program.Execute("pause", TextWriter.Null);
            s.clockShift += 24 * 3600;
            Program.Execute("resume", TextWriter.Null);
            TestGame.Until(() => Program.Screen().Contains("[HangUpAwardWindow]"));
            Program.Click("HangUpAwardWindow.OnClickClose", null);
            TestGame.Until(() => Shows("label mScroll/0/mTrAward/mLabBtnName: Claim"));
            Assert.True(Shows("label mScroll/0/mLabDay: Day 2") && Shows("label mScroll/6/mLabDay: Day 1"));

            // The first coming back is kept in the game's memory, shown in the system window.
            Program.Click("MinMapWindow.OnClickOpenSystem", null);
            TestGame.Until(() => Shows("label mLabGameMomery: " + back + " Came back to the dungeon after a time away."));
        });
    }

    const string Tab = "TotalWindow/Root/Tab/StoryTab/", Lab = "label Root/Tab/StoryTab/";

    static void OpenStoryTab()
    {
        Program.Click("MainWindow.OpenBagWindow", null);
        Program.Click("TotalWindow/Root/TabBtn/Story", null);
        TestGame.Until(() => Program.Screen().Contains("Root/Tab/StoryTab/"));
    }

    // The rat's kill counts for the hunting achievements: First Blood (1 kill) is reached and paid (10 gems and 5
    // points) at once, Rat Catcher stands at 1/10; the achievements and the handbook open with the rat's entry in it.
    // An award left unclaimed (as a given-up game leaves them) is paid by the page's button, shown once the achievement
    // is picked again.
    [Fact]
    public void AKillReachesAnAchievementAndTheHandbook()
    {
        DungeonTests.ToFloorOne();
        DungeonTests.Press(1, DungeonTests.Ready);
        DungeonTests.Press(1, DungeonTests.Ready);
        Mob rat = PlayerStage.Instance.GetSceneObj(4, 7, 3) as Mob;
        int money = IapManager.GetInst().money;
        while (!rat.isDie) DungeonTests.Press(1, DungeonTests.Ready);
        Assert.Equal((money + 10, 5), (IapManager.GetInst().money, AchievementManager.GetInst().achievementPoint));
        TestGame.Until(() => Shows("label mLabHandbookName: Cave Rat"));
        Program.Click("MobShowWindow.OnClickClose", null);

        OpenStoryTab();
        Program.Click(Tab + "mGridBtn/achievement", null);
        TestGame.Until(() => Shows(Lab + "achievementPage/mLabAchievementProcess: Progress: [ff0000]1/10[-]"));
        Program.Click(Tab + "achievementPage/mScrollAchievement/1", "AchievementNodeUI.OnClickAchievement");
        Assert.True(Shows(Lab + "achievementPage/mLabAchievementName: First Blood"));
        Assert.True(Shows(Lab + "achievementPage/mLabAchievementProcess: Progress: 1/1"));

        AchievementManager.GetInst().ReRoad();
        Program.Click(Tab + "achievementPage/mScrollAchievement/0", "AchievementNodeUI.OnClickAchievement");
        Program.Click(Tab + "achievementPage/mScrollAchievement/1", "AchievementNodeUI.OnClickAchievement");
        Program.Click(Tab, "StoryTab.OnClickGetAchievementAward");
        Assert.Equal((money + 2 * 10, 5), (IapManager.GetInst().money, AchievementManager.GetInst().achievementPoint));

        Program.Click(Tab + "mGridBtn/handbook", null);
        TestGame.Until(() => Shows(Lab + "handbookPage/mScrollHandbook/0/mLabName: Cave Rat"));
        Assert.True(Shows(Lab + "handbookPage/mLabCollectCount: 1"));
    }

    // Chapters open by the highest floor: the first town opens chapter 1 and its first story (5 points, a health bonus)
    // while the tab is still refused; the town on floor 2 opens the story page and chapter 2 with its first story.
    // Chapter 1's second story is closed: shown as ？？？, a press on it does nothing.
    [Fact]
    public void ChaptersOpenByTheHighestFloor()
    {
        TestGame.NewPlayer();
        Assert.Equal(5, PlayerInfo.instance.storyPoint);
        Program.Click("MainWindow.OpenBagWindow", null);
        Program.Click("TotalWindow/Root/TabBtn/Story", null);
        TestGame.Until(() => Program.Screen().Contains("This is not open yet."));
        Program.Click("TotalWindow.OnClickClose", null);

        PlayerStage.ChangeStage("town2", new StageParam(2, 8));
        TestGame.Until(() => Program.Screen().Contains("map town2") && Program.Screen().Contains("label level:"));
        OpenStoryTab();
        string page = Lab + "storyPage/";
        Assert.True(Shows(page + "mScollStoryChapter/1/mLabName: Chapter 2: Down the River"));
        Assert.True(Shows(page + "mScollStory/1/mLabName: ？？？"));
        Program.Click(Tab + "storyPage/mScollStory/1", "StoryNodeItemUI.OnClickNodeItemUI");
        Assert.True(Shows(page + "mLabSelectedStoryName: A Town at the Edge"));
        Assert.True(Shows(page + "mTrStoryAward/mStoryProperty4/propertyValue: 10"));

        Program.Click(Tab + "storyPage/mScollStoryChapter/1", "StoryChapterItemUI.OnClickShowBtn");
        Assert.True(Shows(page + "mLabSelectedStoryName: River Town"));
        Assert.True(Shows(page + "mLabStoryPointInStoryTab: 15"));
    }
}
