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
    // the day's reward (100 gold on day 1) once; a second claim and a coming back the same day give nothing, the next
    // day is offered with that day first when the idle summary closes, and the first coming back is a memory.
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
            Program.Click("SignAwardWindow/mScroll/0", "SignAwardItemUI.OnClickAward");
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
}
