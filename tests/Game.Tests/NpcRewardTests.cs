using System.IO;
using Xunit;

// The Guild Hall's services: the special events of the NPCs' dialog choices, their costs and refusals, what they give
// (the mail's reward, items, gold, honours, the mercenary) and where they lead.
public class NpcRewardTests
{
    const string Choice = "DialogWindow/choices/DialogChoiceItemUI(Clone)";

    static PlayerInfo player { get { return PlayerInfo.instance; } }

    static BagManager bag { get { return BagManager.GetInst(); } }

    static void Do(string command, string shown = null) { BagTests.Do(command, shown); }

    // Talks to the NPC next to the player and picks the n-th choice.
    static void Talk(int x, int y, string name, int choice)
    {
        Program.Tap(x, y);
        TestGame.Until(() => Program.Screen().Contains("label top/name: " + name));
        Do("click " + Choice + "#" + choice + " DialogChoiceItemUI.OnClickChoice");
    }

    // The Clerk's first choice opens MaillWindow with the mail's title and text, and the choice's reward lands as the
    // dialog ends.
    [Fact]
    public void TheClerksMailOpensInTheMailWindowAndItsRewardLands()
    {
        TestGame.NewPlayerOn("guild", 2, 9);
        Talk(3, 9, "Clerk", 1);
        TestGame.Until(() => Program.Screen().Contains("label mLabTitile: Welcome to the Guild"));
        Assert.DoesNotContain("[DialogWindow]", Program.Screen());
        Assert.Equal((1000, 1, 2, 2, 30), ((int)player.gold, bag.GetItemCount(3504), bag.GetItemCount(3505), bag.GetItemCount(58), bag.GetItemCount(15)));
    }

    // The curse costs more than 50 gold (50 is refused), the poison cure 100 for each poison level. An honour costs
    // 100000 for the first one asked for: refused short, it is earned by the fire angel's tale (with its 100 gold) and
    // then not sold again. The castle roll counts only from floor 11.
    [Fact]
    public void GoldCostsAreRefusedWhenShortAndHonoursAreBoughtOrEarned()
    {
        TestGame.NewPlayerOn("guild", 2, 9);
        player.gold = 50;
        player.damnationHurt = 30;
        TestGame.ChoiceDone(3501, "Not enough gold.");
        Assert.Equal((50, 30), ((int)player.gold, (int)player.damnationHurt));
        player.gold = 251;
        player.jiaoHuaZhongDu = 2;
        TestGame.ChoiceDone(3501, "The curse is lifted.");
        TestGame.ChoiceDone(3500);
        Assert.Equal((1, 0, 0), ((int)player.gold, (int)player.damnationHurt, (int)player.jiaoHuaZhongDu));

        player.gold = 99999;
        Talk(3, 9, "Clerk", 5);
        TestGame.Until(() => Program.Screen().Contains("Buy the honour Fire Angel for 100000 gold?"));
        Do("click ConfirmWindow.OnClickOk", "Not enough gold.");
        TestGame.ChoiceDone(3504);
        Assert.True(AchievementManager.GetInst().HasFinishAchievement(49001));
        Assert.Equal(100099, (int)player.gold);
        Talk(3, 9, "Clerk", 4);
        TestGame.Until(() => Program.Screen().Contains("Nothing is for sale until you ask for an honour by name."));
        Do("click ConfirmWindow.OnClickOk");
        Talk(3, 9, "Clerk", 5);
        TestGame.Until(() => Program.Screen().Contains("Buy the honour Fire Angel"));
        Do("click ConfirmWindow.OnClickOk", "Fire Angel is already yours.");
        Assert.Equal(100099, (int)player.gold);

        TestGame.ChoiceDone(3503);
        Assert.False(AchievementManager.GetInst().HasFinishAchievement(49002));
        player.highestFloor = 11;
        TestGame.ChoiceDone(3503);
        Assert.True(AchievementManager.GetInst().HasFinishAchievement(49002));
    }

    // The red lotus takes 30 chain stones, 30 more for each try made; the offering takes the candles it asks, and the
    // next asks more by how far the offered value moved; water and fire take both shards or neither; a wish takes one
    // coin more for each wish granted; the abyss report holds only at its wish count and with enough kills; the trial
    // asks for a lore token.
    [Fact]
    public void ItemCostsAreRefusedWhenShortAndSomeGrowWithEachPayment()
    {
        TestGame.NewPlayerOn("guild", 4, 13);
        bag.AddItem(15, 50);
        TestGame.ChoiceDone(3517, "The red lotus does not bloom this time.");
        TestGame.ChoiceDone(3517, "Not enough items.");
        Assert.Equal((20, 1), (bag.GetItemCount(15), (int)player.hongLianCount));

        player.beiguValue = 2;
        player.beiguCost = 5;
        bag.AddItem(4, 4);
        TestGame.ChoiceDone(3508, "Not enough candles.");
        bag.AddItem(4, 1);
        TestGame.ChoiceDone(3508);
        Assert.Equal((0, 5, 8), (bag.GetItemCount(4), (int)player.beiguValue, (int)player.beiguCost));

        bag.AddItem(34020, 1);
        Assert.False(TestGame.ChoiceDone(3512, "You need both a Water Shard and a Fire Shard.").canRecord);
        Assert.Equal(1, bag.GetItemCount(34020));

        player.anQiYuan = 2;
        bag.AddItem(3504, 1);
        TestGame.ChoiceDone(3510, "Not enough items.");
        bag.AddItem(3504, 1);
        Assert.True(TestGame.ChoiceDone(3510).canRecord);
        Assert.Equal((3, 0, 200), ((int)player.anQiYuan, bag.GetItemCount(3504), (int)player.gold));
        Assert.False(TestGame.ChoiceDone(3518).canRecord);
        player.anQiYuan = 1;
        TestGame.ChoiceDone(3518, "Kill more in the abyss first.");
        player.anQiYuanKillCount = 1;
        Assert.True(TestGame.ChoiceDone(3518).canRecord);

        TestGame.ChoiceDone(3516, "You have no Lore Token.");
    }

    // The phantom blades give both shards and open their area's line; water and fire pay 300 gold for both. The
    // Swordmaster's twelve blades open TaskEquipWindow with its six places: handed in short it only closes, with all
    // six the armoury's line opens and its reward lands. The Man in Black takes the train gold and sends the player
    // to the pen, where the goblin in the snare is caught on the first step.
    [Fact]
    public void TheSwordmasterGivesBladesAndThePenGivesAMercenary()
    {
        TestGame.NewPlayerOn("guild", 4, 11);
        TestGame.ChoiceDone(3511, "The eight phantom blades flash past you and fade.");
        Do("click DialogWindow.OnClickCloseDialog");
        TestGame.ChoiceDone(3512, "Water and fire meet and fade.");
        Do("click DialogWindow.OnClickCloseDialog");
        Assert.Equal((0, 0, 0, 300), (bag.GetItemCount(34020), bag.GetItemCount(34021), bag.GetItemCount(34024), (int)player.gold));

        Talk(5, 11, "Swordmaster", 4);
        TestGame.Until(() => Program.Screen().Contains("button mTrNode/node5 -> OnClickUI"));
        Do("click TaskEquipWindow.OnClickSubmit");
        Assert.DoesNotContain("[DialogWindow]", Program.Screen());
        Talk(5, 11, "Swordmaster", 4);
        player.shierZuilong = 63;
        Do("click TaskEquipWindow.OnClickSubmit", "The Swordmaster takes the twelve blades and opens the armoury.");
        Do("click DialogWindow.OnClickCloseDialog");
        Assert.Equal(600, (int)player.gold);

        player.gold = 1;
        TestGame.ChoiceDone(3507);
        TestGame.Until(() => Program.Screen().Contains("map events2pen (The Pen), player at 1,7") && Program.Screen().Contains("label level:"));
        Assert.Equal(0, (int)player.gold);
        Do("click MainWindow/mTrWalkOp/btn0");
        TestGame.Until(() => player.slaveCount == 1);
        Assert.Equal("Goblin", player.GetSlaveInfoList()[0].name);
    }

    // The wall, through its dialog, closes and is counted (the tenth has its own notice): the player then walks onto
    // its tile. A lore token leads to the lore palace, whose portal leads back.
    [Fact]
    public void TheWallClosesAndTheLoreTokenLeadsToThePalace()
    {
        TestGame.NewPlayerOn("guild", 4, 7);
        player.huanJingZhiQiang = 9;
        Talk(5, 7, "Shimmering Wall", 1);
        TestGame.Until(() => Program.Screen().Contains("The tenth illusory wall!"));
        Assert.Equal(10, (int)player.huanJingZhiQiang);
        Program.Tap(5, 7);
        TestGame.Until(() => Program.Screen().Contains("player at 5,7"));

        bag.AddItem(58, 1);
        TestGame.ChoiceDone(3515);
        TestGame.Until(() => Program.Screen().Contains("map scene7a1 (Lore Palace)") && Program.Screen().Contains("label level:"));
        Assert.Equal(0, bag.GetItemCount(58));
        Program.Tap(0, 6);
        TestGame.Until(() => Program.Screen().Contains("map guild (Guild Hall), player at 4,13"));
    }
}
