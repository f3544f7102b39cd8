using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Mercenaries and workers: bought in the gold shop, the bag's Slave tab (level, release, advance, points), the team,
// the wash and the combine; the worker jobs of the MoFa tab and their profit.
public class MercenaryTests
{
    const string Tab = "TotalWindow/Root/Tab/SlaveTab";
    const string Gold = "ShopWindow/mTrTab/GoldShopTab";

    static void Do(string command, string shown = null) { BagTests.Do(command, shown); }

    // Buys the shop row of that name, wherever the page's order puts it.
    static void Buy(string name, int count)
    {
        string row = Regex.Match(Program.Screen(), @"mScrollGoldShop/(\d+)/mLabName: " + name + "\n").Groups[1].Value;
        Do("click " + Gold + "/mScrollGoldShop/" + row + " GoldShopItemUI.OnClickBuy", "GoldShopTab/mLabName: " + name);
        Do("type " + Gold + "/mInputNum " + count);
        Do("click " + Gold + " GoldShopTab.OnInputChange");
        Do("click " + Gold + " GoldShopTab.OnClickBuyShopItem");
    }

    static int[] Grow(SlaveInfo _slave, AttributeProtectSet _set = null)
    {
        return GameUtils.mainPlayerPropertys.Select(p => (_set ?? _slave.growSet).GetAttributeValue(p)).ToArray();
    }

    // A new player (the tab refused: notice 18) buys a goblin, a hound and seven Training Manuals in the gold shop. The
    // goblin, in the team, levels from 1 to 5 on them (1, 2, 2 and 2 books), is not released (159), is refused its
    // advance without the Rank Book (161) and advances with it (20 points more); 3 points go to attack. The hound
    // takes the team's place. In River Town the goblins' diggings open (the MoFa tab), and a worker there digs 3 copper
    // when the 30 s run out; in the treasury the hound walks beside the player.
    [Fact]
    public void BoughtMercenariesLevelAdvanceTakePointsAndTheTeamAndAWorkerDigsCopper()
    {
        TestGame.NewPlayer();
        Do("click MainWindow.OpenBagWindow");
        Do("click TotalWindow/Root/TabBtn/Slave", "This is not open yet.");
        PlayerInfo.instance.gold = 75;
        Do("click TotalWindow/Root/Tab/PlayerTab PlayerTab.OnClickShop", "mLabName: Hound Contract");
        Buy("Goblin Contract", 1);
        Buy("Hound Contract", 1);
        Do("click " + Gold + "/mGridPage/book", "mScrollGoldShop/0/mLabName: Training Manual");
        Buy("Training Manual", 7);
        Assert.Equal((0, 7), (PlayerInfo.instance.gold, BagManager.GetInst().GetItemCount(29)));
        Do("click ShopWindow.OnClickClose");
        Do("click TotalWindow/Root/TabBtn/Slave", "SlaveTab/mLabCount: 2/10");
        foreach (int left in new[] { 6, 4, 2, 0 })
        {
            Do("click " + Tab + "/mGridOp/op1");
            TestGame.Until(() => BagManager.GetInst().GetItemCount(29) == left);
        }
        Do("click " + Tab + "/mGridOp/op0", "Goblin is in the team. Take it out of the team first.");
        Do("click " + Tab + "/mGridOp/op1", "mLabNextName: Goblin Captain");
        Do("click SlaveUpWindow.OnClickUp", "You have no Rank Book.");
        BagManager.GetInst().AddItem(34, 1, false);
        Do("click SlaveUpWindow.OnClickUp", "info/mLabSlaveName: Goblin Captain");
        Assert.Contains("info/mLabFreePoint: 40", Program.Screen());

        Do("click " + Tab + " SlaveTab.OnClickAddPoint", "[AddPointWindow]");
        for (int i = 0; i < 3; i++) Do("click AddPointWindow/point/PhysicalAttack/add");
        Do("click AddPointWindow.OnClickOk", "info/mLabFreePoint: 37");
        SlaveInfo captain = SlaveTab.curSlaveInfo;
        Assert.Equal(3, captain.pointSet.GetAttributeValue(PropertyType.PhysicalAttack));

        Do("click " + Tab + "/mScroll/0 SlaveManageItemUI.OnClickCombat");
        Do("click " + Tab + "/mScroll/1 SlaveManageItemUI.OnClickCombat");
        SlaveInfo hound = PlayerInfo.instance.GetBattleSlaves().Single();
        Assert.Equal("Hound", hound.name);
        Do("click TotalWindow.OnClickClose");

        PlayerStage.ChangeStage("town2", new StageParam(2, 8));
        TestGame.Until(() => Program.Screen().Contains("map town2 (River Town)") && Program.Screen().Contains("label level:"));
        Do("click MainWindow.OpenBagWindow");
        Do("click TotalWindow/Root/TabBtn/MoFa", "workerView/0/workerCount: 0/1");
        Do("click TotalWindow/Root/Tab/WorkerTab/workerView/0/mGoAdd", "workerView/0/workerCount: 1/1");
        typeof(WorkerManager).GetField("mSurplusTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(WorkerManager.GetInst(), 0.1f);
        TestGame.Until(() => Program.Screen().Contains("profitView/0/getValue: 3") && Program.Screen().Contains("Copper Ore +3"));
        Assert.Equal(3, ProfitManager.GetInst().GetProfitCount(5));

        Do("click TotalWindow.OnClickClose");
        Program.Tap(0, 6);
        TestGame.Until(() => PlayerStage.Instance is DungeonStage && PlayerStage.Instance.slave != null);
        Assert.Equal(hound, PlayerStage.Instance.slave.actorInfo);
    }

    // From floor 6 the team takes two and its window opens (one in, an empty place, a locked one). A third is refused
    // (226) and a place's mercenary is taken out; the locked place costs 100 Fashion Stones (227): refused without them
    // (229), opened with them (228). A locked mercenary is not released (178); unlocked it goes after the confirm (153)
    // and takes its worker with it.
    [Fact]
    public void TheTeamTakesTwoFromFloorSixAndAReleaseWaitsForTheLockAndTheConfirm()
    {
        TestGame.NewPlayer();
        foreach (int id in new[] { 1, 3, 3 }) PlayerInfo.instance.AddSlaveInfo(id);
        PlayerInfo.instance.highestFloor = 6;
        Do("click MainWindow.OpenBagWindow");
        Do("click TotalWindow/Root/TabBtn/Slave", "mLabCount: 3/10");
        Do("click " + Tab + " SlaveTab.OnClickTeamSlave", "mTrNode/0/item/level: 1");
        Transform slots = UIManager.Instance.FindWindow<SlaveTeamWindow>().transform.Find("mTrNode");
        Assert.Equal(new[] { true, false, false, false, false, true }, Enumerable.Range(0, 3).SelectMany(i => new[] { slots.Find(i + "/item").gameObject.activeSelf, slots.Find(i + "/flag").gameObject.activeSelf }));
        Do("click SlaveTeamWindow/mBetterScrollView/0 SlaveTeamItemUI.OnClickSlave");
        Do("click SlaveTeamWindow/mBetterScrollView/0 SlaveTeamItemUI.OnClickSlave", "The team is full.");
        Do("click SlaveTeamWindow/mTrNode/0");
        Assert.Equal("Hound", PlayerInfo.instance.GetBattleSlaves().Single().name);
        Do("click SlaveTeamWindow/mTrNode/2", "Open another team place for 100 Fashion Stones?");
        Do("click ConfirmWindow.OnClickOk", "Not enough Fashion Stones.");
        BagManager.GetInst().AddItem(47, 100, false);
        Do("click SlaveTeamWindow/mTrNode/2");
        Do("click ConfirmWindow.OnClickOk", "A team place is open.");
        Assert.Equal((3, 0), (PlayerInfo.instance.slaveMaxBattleNum, BagManager.GetInst().GetItemCount(47)));
        Do("click SlaveTeamWindow.OnClickClose");

        Do("click " + Tab + "/mScroll/0 SlaveManageItemUI.OnClickSlave", "info/mLabSlaveName: Goblin");
        Do("click " + Tab + " SlaveTab.OnClickLock", "The mercenary is locked.");
        Do("click " + Tab + "/mGridOp/op0", "This mercenary is locked.");
        Do("click " + Tab + " SlaveTab.OnClickLock", "The mercenary is unlocked.");
        Do("click " + Tab + "/mGridOp/op0", "Release Goblin? It leaves for good.");
        Do("click ConfirmWindow.OnClickOk", "Goblin has left the band.");
        Assert.Equal((2, 3), (PlayerInfo.instance.slaveCount, PlayerInfo.instance.workerCount));
    }

    // A new mercenary's growth lies between its kind's rows (min 90102, max 90103), each roll its own. A Wash Scroll
    // used from the bag offers only level 1 mercenaries that read no growth book; the wash spends it and rolls again
    // within the same bounds, and the next one is refused without a scroll (193).
    [Fact]
    public void GrowthRollsAndWashesStayWithinTheKindsBounds()
    {
        TestGame.NewPlayer();
        int[] min = Grow(null, GameUtils.GetPropertyAttributeSet(90102)), max = Grow(null, GameUtils.GetPropertyAttributeSet(90103));
        var rolls = Enumerable.Range(0, 40).Select(i => Grow(SlaveInfo.CreateSlaveInfo(1))).ToList();
        Assert.All(rolls, g => Assert.All(Enumerable.Range(0, 4), i => Assert.InRange(g[i], min[i], max[i])));
        Assert.True(rolls.Select(g => string.Join(",", g)).Distinct().Count() > 30);

        PlayerInfo.instance.AddSlaveInfo(1);
        PlayerInfo.instance.AddSlaveInfo(1);
        PlayerInfo.instance.GetSlaveInfoList()[1].level = 2;
        BagManager.GetInst().AddItem(41, 1, false);
        Do("click MainWindow.OpenBagWindow");
        BagTests.InCell(0, 41);
        Do("click TotalWindow/Root/Tab/PlayerTab/mScrollViewBag/0 BagItemUI.OnClickItem", "mLabName: Wash Scroll");
        Do("click DetailWindow/mTrBottom/mGridOp/mGoStBtn(Clone)#1", "mScroll/0/mLabName: Goblin");
        Assert.DoesNotContain("SlaveChooseWindow/mScroll/1", Program.Screen());
        Do("click SlaveChooseWindow/mScroll/0 SlaveChooseItemUI.OnClickSlave", "[SlaveWashWindow]");
        SlaveInfo goblin = PlayerInfo.instance.GetSlaveInfoList()[0];
        Do("click SlaveWashWindow.OnClickWash");
        TestGame.Until(() => BagManager.GetInst().GetItemCount(41) == 0);
        Assert.All(Enumerable.Range(0, 4), i => Assert.InRange(Grow(goblin)[i], min[i], max[i]));
        Do("click SlaveWashWindow.OnClickWash", "You have no Wash Scroll.");
    }

    // A level up spends the Training Manuals (100 exp each) that cover the exp still needed, rounded up: 100 at level 1
    // takes one, 150 at level 2 two (50 left over); with one left for the 150 still needed it goes alone. Without one:
    // 155; at the player's level + 5: 168; at the kind's highest level with no advance: 156.
    [Fact]
    public void ALevelUpSpendsTheBooksThatCoverTheExpStillNeeded()
    {
        TestGame.NewPlayer();
        PlayerInfo.instance.AddSlaveInfo(3);
        SlaveInfo hound = PlayerInfo.instance.GetSlaveInfoList()[0];
        BagManager.GetInst().AddItem(29, 3, false);
        Do("click MainWindow.OpenBagWindow");
        Do("click TotalWindow/Root/TabBtn/Slave", "mGridOp/op1/name: Level up");
        foreach ((int books, int level, int exp) in new[] { (2, 2, 0), (0, 3, 50) })
        {
            Do("click " + Tab + "/mGridOp/op1");
            Assert.Equal((books, level, exp), (BagManager.GetInst().GetItemCount(29), hound.level, hound.exp));
        }
        Do("click " + Tab + "/mGridOp/op1", "You have no Training Manual.");
        BagManager.GetInst().AddItem(29, 1, false);
        Do("click " + Tab + "/mGridOp/op1");
        Assert.Equal((0, 3, 150), (BagManager.GetInst().GetItemCount(29), hound.level, hound.exp));
        hound.level = 6;
        Do("click " + Tab + "/mGridOp/op1", "A mercenary cannot be more than five levels above you.");
        hound.level = 40;
        Do("click " + Tab + "/mGridOp/op1", "This mercenary is at its highest level.");
    }

    // Two level 30 mercenaries combine, the helper picked in SlaveChooseWindow: the master's growth is the mean of both
    // at one rate from 90 to 110 percent, held to its limit row (attack 130); the books it read start again; the helper
    // is gone with its worker, and combin_pet goes to the web server.
    [Fact]
    public void ACombineAveragesTheGrowthAtOneRateWithinTheLimitAndTheHelperIsGone()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            PlayerInfo.instance.AddSlaveInfo(1);
            PlayerInfo.instance.AddSlaveInfo(3);
            SlaveInfo goblin = PlayerInfo.instance.GetSlaveInfoList()[0], hound = PlayerInfo.instance.GetSlaveInfoList()[1];
            int[] a = { 120, 80, 130, 70 }, b = { 140, 60, 170, 90 };
            foreach ((SlaveInfo slave, int[] grow) in new[] { (goblin, a), (hound, b) })
            {
                slave.level = 30;
                slave.growSet = new AttributeProtectSet();
                for (int i = 0; i < 4; i++) slave.growSet.SetAttributeValue(GameUtils.mainPlayerPropertys[i], grow[i]);
            }
            goblin.growBook = 2;
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try
            {
                Do("click MainWindow.OpenBagWindow");
                Do("click TotalWindow/Root/TabBtn/Slave", "info/mLabSlaveName: Goblin");
                Do("click " + Tab + " SlaveTab.OnClickCombin", "[SlaveCombinWindow]");
                Do("click SlaveCombinWindow.OnClickChooseSlave", "mScroll/0/mLabName: Hound");
                Do("click SlaveChooseWindow/mScroll/0 SlaveChooseItemUI.OnClickSlave");
                Do("click SlaveCombinWindow.OnClickCombin");
                TestGame.Until(() => PlayerInfo.instance.slaveCount == 1 && log.ToString().Contains("cl1_combin_pet.php"));
            }
            finally { Console.SetOut(console); }
            int[] limit = Grow(null, goblin.maxGrowSet), got = Grow(goblin);
            Assert.Contains(Enumerable.Range(90, 21), r => got.SequenceEqual(Enumerable.Range(0, 4).Select(i => Math.Min((a[i] + b[i]) / 2 * r / 100, limit[i]))));
            Assert.Equal(130, got[2]);
            Assert.Equal((0, 2), (goblin.growBook, PlayerInfo.instance.workerCount));
        });
    }

    // The goblins' diggings (open from floor 2) have room for one worker and one more for each goblin; each mercenary
    // brings a worker. With none free a hire is refused (23), with the job full too (28); one is sent home again.
    [Fact]
    public void AJobHasRoomForEachGoblinAndEachMercenaryBringsAWorker()
    {
        TestGame.NewPlayer();
        PlayerInfo.instance.AddSlaveInfo(1);
        PlayerStage.ChangeStage("town2", new StageParam(2, 8));
        TestGame.Until(() => Program.Screen().Contains("map town2 (River Town)") && Program.Screen().Contains("label level:"));
        Do("click MainWindow.OpenBagWindow");
        Do("click TotalWindow/Root/TabBtn/MoFa", "workerView/0/workerCount: 0/2");
        Assert.Contains("WorkerTab/workerCount: 2\n", Program.Screen());
        const string add = "click TotalWindow/Root/Tab/WorkerTab/workerView/0/mGoAdd";
        Do(add);
        Do(add, "workerView/0/workerCount: 2/2");
        Do(add, "No worker is free.");
        PlayerInfo.instance.AddSlaveInfo(3);
        Do(add, "Goblin Diggings has no room for more workers.");
        Do("click TotalWindow/Root/Tab/WorkerTab/workerView/0/mGoSub", "workerView/0/workerCount: 1/2");
        Assert.Contains("WorkerTab/workerCount: 2\n", Program.Screen());
    }
}
