using System.IO;
using Xunit;

// Market Street's NPCs: each dialog choice runs a special event (DialogChoiceInfo.OnDoneEvent) that takes its cost or
// refuses it, opens its window and gives its result.
public class NpcServiceTests
{
    static Player player { get { return PlayerStage.Instance.player; } }

    static PlayerInfo me { get { return PlayerInfo.instance; } }

    static void Run(string command) { Program.Execute(command, TextWriter.Null); }

    static void See(string text) { TestGame.Until(() => Program.Screen().Contains(text)); }

    const string Choice = "click DialogWindow/choices/DialogChoiceItemUI(Clone)#";

    // A new player on Market Street, with the gold given.
    static void OnMarketStreet(int gold)
    {
        TestGame.NewPlayerOn("market", 1, 7);
        TestGame.Frames(10);
        me.gold = gold;
    }

    // A tap walks the player up to the Peddler and a tap on him opens his dialog. The lot is refused for want of gold
    // and taken away nothing; with the gold it is paid, his sale line follows (the choice's record dialog) and its
    // reward lands in the bag.
    [Fact]
    public void ThePlayerBuysThePeddlersLotOnceHeHasTheGold()
    {
        OnMarketStreet(0);
        Program.Tap(3, 8);
        TestGame.Until(() => player.xPos == 3 && player.yPos == 8 && !player.isMoving);
        Program.Tap(3, 9);
        See("label top/name: Peddler");
        Assert.Contains("DialogChoiceItemUI(Clone)/name: Buy the lot (30 gold)", Program.Screen());

        Run(Choice + "1 DialogChoiceItemUI.OnClickChoice");
        See("Not enough gold.");
        Assert.Equal(0, BagManager.GetInst().GetItemCount(17));

        me.gold = 50;
        Program.Tap(3, 9);
        See("Fine wares, fair prices!");
        Run(Choice + "1 DialogChoiceItemUI.OnClickChoice");
        See("Sold! A helm, a coat of mail");
        Assert.Equal(20, (int)me.gold);
        Run("click DialogWindow.OnClickCloseDialog");
        TestGame.Until(() => BagManager.GetInst().GetItemCount(17) == 3);
        Assert.Equal(1, BagManager.GetInst().GetItemCount(3403));
    }

    // Gold payments: buy and dadu take their cost at equal gold, goldevent, goldrecord and daogao ask for more than
    // it; each refusal shows notice 8 and takes nothing. The evil-gold debt is not refused: short, the player loses half
    // his hp and gains evil. costItem without the items shows notice 11 and keeps the choice unrecorded; transfer1 asks
    // more than 100 hp before gold (notice 198); toudiannao names the property that is too low (notice 126): attack 15 without the sword.
    [Fact]
    public void CostsAreTakenOrRefusedAsEachEventChecks()
    {
        OnMarketStreet(30);
        Assert.True(TestGame.ChoiceDone(3207).canRecord);
        Assert.Equal(0, (int)me.gold);

        me.gold = 15;
        Assert.False(TestGame.ChoiceDone(3213).canRecord);
        See("Not enough gold.");
        me.gold = 10;
        TestGame.ChoiceDone(3212);
        Assert.Equal(10, (int)me.gold);
        me.gold = 50;
        Assert.True(TestGame.ChoiceDone(3203).canRecord);
        Assert.True((StoryManager.GetInst().eventParam & (1L << 2)) != 0);
        Assert.Equal(3102, NPCInfo.NewNPCInfo(3001).dialogID);

        me.gold = 100;
        TestGame.ChoiceDone(3202);
        Assert.Equal(50, me.hp);
        Assert.Equal(1, StoryManager.GetInst().evilValue);
        Assert.Equal(100, (int)me.gold);

        Assert.False(TestGame.ChoiceDone(3215).canRecord);
        See("Not enough items.");
        BagManager.GetInst().AddItem(17, 2);
        Assert.True(TestGame.ChoiceDone(3215).canRecord);
        Assert.Equal(0, BagManager.GetInst().GetItemCount(17));

        me.gold = 5;
        me.UnfixEquip(me.GetEquip(ItemSubType.Sword));
        TestGame.ChoiceDone(3205);
        See("Your Attack is too low.");
        Assert.Equal(5, (int)me.gold);
    }

    // What the services give: the broker's loan (evil gold, which the choice's evil then raises), the anvil's purse
    // (with notice 125 and its area's line), the shrine's blessing (evil falls, its area's line, the reward's exp), the
    // crate's line and stones, the chain stones for an orange helm's power, the collector's gold for a trinket.
    [Fact]
    public void TheServicesGiveGoldItemsAndTheirLines()
    {
        OnMarketStreet(0);
        Program.Tap(1, 8);
        TestGame.Until(() => player.yPos == 8 && !player.isMoving);
        Program.Tap(1, 9);
        See("I lend 200 gold");
        Run(Choice + "1 DialogChoiceItemUI.OnClickChoice");
        TestGame.Until(() => me.gold == 200);
        Assert.Equal(1, StoryManager.GetInst().evilValue);

        TestGame.ChoiceDone(3205);
        See("You win the purse of gold!");
        See("The anvil rings like a bell");
        Assert.Equal(240, (int)me.gold);
        Run("click ConfirmWindow.OnClickOk");
        Run("click DialogWindow.OnClickCloseDialog");

        TestGame.ChoiceDone(3214);
        See("A warm light settles on you.");
        Assert.Equal(0, StoryManager.GetInst().evilValue);
        Assert.Equal(220, (int)me.gold);
        Assert.Equal(2, me.level);
        Run("click DialogWindow.OnClickCloseDialog");

        TestGame.ChoiceDone(3208);
        See("You pry the crate open");
        Run("click DialogWindow.OnClickCloseDialog");
        TestGame.Until(() => BagManager.GetInst().GetItemCount(17) == 4);
        Assert.Equal(200, (int)me.gold);

        BagManager.GetInst().AddItem(3401, 1);
        TestGame.ChoiceDone(3206);
        See("[SuoLianExchangeWindow]");
        TestGame.Frames(2);
        Run("click SuoLianExchangeWindow/mScroll/0 ItemSelectUI.OnClickItem");
        See("Toughness Lv.2");
        Run("click DetailWindow/mTrBottom/mGridOp/mGoStBtn(Clone)#1");
        See("label mLabCount: 1");
        Run("click SuoLianExchangeWindow.OnClickExchange");
        Assert.Equal(1, BagManager.GetInst().GetItemCount(BagManager.suoLianStone));
        Assert.Equal(0, BagManager.GetInst().GetItemCount(3401));

        BagManager.GetInst().AddItem(3403, 1);
        TestGame.ChoiceDone(3216);
        See("Choose a trinket to hand over");
        Run("click ItemSelectWindow/mScroll/0 ItemSelectUI.OnClickItem");
        Run("click DetailWindow/mTrBottom/mGridOp/mGoStBtn(Clone)#1");
        See("The Collector takes your trinket.");
        See("The Collector counts 60 gold into your hand.");
        Run("click DialogWindow.OnClickCloseDialog");
        TestGame.Until(() => me.gold == 260);
        Assert.Equal(0, BagManager.GetInst().GetItemCount(3403));
    }

    // The coachman's roads: Old Town for free onto the tile named; River Town for 30 gold once the player has more than
    // 100 hp (the Warded Mail worn); the east road opens the strengthen function even without the five Secret Stones, and with them shows the
    // settlement, whose close leads to floor 9b.
    [Fact]
    public void TheCoachmansRoadsChangeTheMap()
    {
        OnMarketStreet(40);
        TestGame.ChoiceDone(3209);
        TestGame.Until(() => Program.Screen().Contains("map start (Old Town), player at 2,9"));
        TestGame.Frames(10);

        TestGame.ChoiceDone(3210);
        See("it takes more than 100 hp");
        GameUtils.OnUseItem(BagManager.GetInst().AddItem(3402, 1));
        me.hp = 101;
        TestGame.ChoiceDone(3210);
        TestGame.Until(() => Program.Screen().Contains("map town2 (River Town)"));
        TestGame.Frames(10);
        Assert.Equal(10, (int)me.gold);

        TestGame.ChoiceDone(3211);
        See("Not enough items.");
        Assert.True(FunctionManager.GetInst().IsOpenFun(FuncType.strengthen));
        BagManager.GetInst().AddItem(17, 5);
        TestGame.ChoiceDone(3211);
        See("[FamSettlementWindow]");
        Assert.Equal(0, BagManager.GetInst().GetItemCount(17));
        Run("click FamSettlementWindow.OnClickClose");
        TestGame.Until(() => Program.Screen().Contains("map scene9b (The East Road)"));
    }
}
