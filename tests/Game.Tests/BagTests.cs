using System.IO;
using System.Linq;
using Xunit;

// The bag: TotalWindow's PlayerTab, DetailWindow's actions, the quick bar and auto-sell, as a new player's taps reach them.
public class BagTests
{
    const string Tab = "TotalWindow/Root/Tab/PlayerTab";
    const string Op = "DetailWindow/mTrBottom/mGridOp/mGoStBtn(Clone)#";

    // Runs a typed command, then the game until the screen shows what it should.
    internal static void Do(string command, string shown = null)
    {
        Program.Execute(command, TextWriter.Null);
        if (shown != null) TestGame.Until(() => Program.Screen().Contains(shown));
    }

    // A new player given, through the bag's own AddItem (without the better-equipment card), what these tests use: 10
    // ore, a cap, a long sword, a worn armour, two pairs of gloves and four copper rings.
    internal static void NewPlayerWithItems()
    {
        TestGame.NewPlayer();
        foreach ((int id, int count) in new[] { (201, 10), (301, 1), (302, 1), (303, 1), (304, 2), (305, 4) })
            BagManager.GetInst().AddItem(id, count, false);
    }

    static ItemInfo Item(int configId) { return BagManager.GetInst().GetItemInfobyConfigId(configId).FirstOrDefault(); }

    // Runs the game until the bag list shows the item of that config in that cell (the list is rebuilt a frame after a
    // change).
    internal static void InCell(int cell, int configId)
    {
        TestGame.Until(() => UnityEngine.Object.FindObjectsOfType<BagItemUI>().Any(b => b.name == cell.ToString() && b.nowInfo != null && b.nowInfo.configId == configId));
    }

    // Open the bag, sell 4 of the 10 ore, break the worn armour down (its reward: gold, the experience to level 5 and
    // potions, which take the first quick bar slot), drink one from the bar (50 health) and lock an item.
    [Fact]
    public void ANewPlayerSellsBreaksDownUsesTheQuickBarAndLocks()
    {
        NewPlayerWithItems();
        SellOre(4, 20);
        Assert.Equal(6, Item(201).count);

        Do("click " + Tab + "/Page/equip");
        Do("click " + Tab + "/mScrollViewBag/4 BagItemUI.OnClickItem", "mLabName: Worn Armour");
        Do("click DetailWindow.OnCliclFenjie", "mLabGold: 120");
        Assert.Contains("label level: 5", Program.Screen());
        PlayerInfo.instance.hp = 40;
        Do("click QuickBarWindow/slot0 QuickItemUI.OnClick", "slot0/mLabNum: 2");
        Assert.Equal(2, Item(101).count);
        Assert.Equal(90, PlayerInfo.instance.hp);

        InCell(4, 302);
        Do("click " + Tab + "/mScrollViewBag/4 BagItemUI.OnClickItem", "mLabName: Long Sword");
        Do("click " + Op + "2", "Locked.");
        Assert.True(Item(302).isLock);
    }

    // What is typed is held within 1 and the stack: 0 sells one, 99 sells the nine left and nothing more.
    [Fact]
    public void TheSellCountStaysWithinOneAndTheStack()
    {
        NewPlayerWithItems();
        foreach ((string typed, int gold, int left) in new[] { ("0", 5, 9), ("99", 45, 0) })
        {
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(Item(201));
            Do("click " + Op + "2", "[NumberInputWindow]");
            Do("type NumberInputWindow/mInputNum " + typed);
            Do("click NumberInputWindow.OnInputChange", "mLabGold: " + gold);
            Do("click NumberInputWindow.OnClickOk");
            Assert.Equal(left, Item(201)?.count ?? 0);
            PlayerInfo.instance.gold = 0;
        }
    }

    // Opens the bag and sells that many of the 10 ore in its first cell, for the gold then held.
    static void SellOre(int count, int gold)
    {
        Do("click MainWindow.OpenBagWindow", "PlayerTab/mScrollViewBag/0/mTrItem/mLabNum: 10");
        Do("click " + Tab + "/mScrollViewBag/0 BagItemUI.OnClickItem", "mLabName: Iron Ore");
        Do("click " + Op + "2", "[NumberInputWindow]");
        Do("type NumberInputWindow/mInputNum " + count);
        Do("click NumberInputWindow.OnInputChange");
        Do("click NumberInputWindow.OnClickOk", "mLabGold: " + gold);
    }

    // The last of a stack sold empties its cell: the ore shows nowhere, the potions next to it move up and show once.
    [Fact]
    public void SellingTheLastOfAStackEmptiesItsCell()
    {
        NewPlayerWithItems();
        BagManager.GetInst().AddItem(101, 3, false);
        SellOre(10, 50);
        InCell(0, 101);
        string screen = Program.Screen();
        Assert.DoesNotContain("ore01", screen);
        Assert.Single(screen.Split('\n'), l => l.Contains("mScrollViewBag/") && l.Contains("mLabNum: 3"));
        Assert.DoesNotContain("mScrollViewBag/1/", screen);
    }

    // Four make one of the next: ten ore give two ingots and keep two; two are refused (notice 53), and the ingot, whose
    // combine needs level 30, is refused for the level (notice 70). The ingot has no price, so it is discarded (51).
    [Fact]
    public void CombineTakesFourAndRefusesFewerOrTooLowALevel()
    {
        NewPlayerWithItems();
        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(Item(201));
        Do("click " + Op + "1");
        Assert.Equal(2, Item(201).count);
        Assert.Equal(2, Item(202).count);

        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(Item(201));
        Do("click " + Op + "1", "It takes four to combine.");
        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(Item(202));
        Do("click " + Op + "1", "Iron Ingot can be combined from level 30.");
        Assert.Equal(2, Item(201).count);
        Assert.Equal(2, Item(202).count);

        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(Item(202));
        Do("click " + Op + "2", "Discard Iron Ingot?");
        Do("click ConfirmWindow.OnClickOk");
        Assert.Null(Item(202));
    }

    // Potions stack by 20: 25 make 20 and 5, then 17 more fill the 5 up and start a stack of 2. The new consumable takes
    // the first empty quick bar slot, and the slot counts every potion in the bag.
    [Fact]
    public void StacksFillToTheOverlayCountAndTheQuickBarCountsThemAll()
    {
        NewPlayerWithItems();
        BagManager.GetInst().AddItem(101, 25);
        BagManager.GetInst().AddItem(101, 17);
        Assert.Equal(new[] { 2, 20, 20 }, BagManager.GetInst().GetItemInfobyConfigId(101).Select(i => i.count).OrderBy(c => c));
        QuickInfo slot = QuickBarManager.GetInst().GetQuickInfos()[0];
        Assert.Equal(101, slot.configId);
        Assert.Equal(42, (int)slot.count);
        TestGame.Until(() => Program.Screen().Contains("slot0/mLabNum: 42"));
    }

    // A toggle sets the bit of its quality (white is bit 1); rings and treasures also need bit 20, suit pieces bit 21.
    // With no bit set the equip page's bulk break finds nothing (notice 79); with white and suits it breaks both cloth
    // gloves.
    [Fact]
    public void AutoSellQualityBitsChooseWhatTheBulkBreakTakes()
    {
        NewPlayerWithItems();
        HangUpManager hang = HangUpManager.GetInst();
        Do("click MainWindow.OpenBagWindow", "mLabGold: 0");
        Do("click " + Tab + "/Page/equip");
        Do("click " + Tab + " PlayerTab.OnClickFenJie", "[ConfirmWindow]");
        Do("click ConfirmWindow.OnClickOk", "Nothing to break down.");

        Do("click " + Tab + " PlayerTab.OnClickShezhi", "[AotoSellEquipWindow]");
        // The window has opened when its toggles report their changes.
        TestGame.Until(() => UnityEngine.Object.FindObjectsOfType<UIToggle>().All(t => t.onChange.Count > 0));
        Do("click AotoSellEquipWindow/white");
        TestGame.Until(() => hang.GetAotoSellFlag(1));
        Assert.True(hang.CanAoToSellEquip(ItemQualityType.White, ItemSubType.Helmet, false));
        Assert.False(hang.CanAoToSellEquip(ItemQualityType.Green, ItemSubType.Helmet, false));
        Assert.False(hang.CanAoToSellEquip(ItemQualityType.White, ItemSubType.Ring, false));
        Assert.False(hang.CanAoToSellEquip(ItemQualityType.White, ItemSubType.Helmet, true));
        Do("click AotoSellEquipWindow/mTogShiping");
        Do("click AotoSellEquipWindow/mTogSuit");
        TestGame.Until(() => hang.GetAotoSellFlag(21));
        Assert.True(hang.CanAoToSellEquip(ItemQualityType.White, ItemSubType.Ring, true));

        Do("click AotoSellEquipWindow.OnClickClose");
        Do("click " + Tab + " PlayerTab.OnClickFenJie", "[ConfirmWindow]");
        Do("click ConfirmWindow.OnClickOk", "Broke down 2 items for 32 gold.");
        Assert.Null(Item(304));
        Assert.Equal(4, BagManager.GetInst().GetItemCount(305));
    }
}
