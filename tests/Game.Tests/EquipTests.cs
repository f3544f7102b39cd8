using System.Linq;
using Xunit;

// Equipment: wearing, strengthening, washing, advancing, the upgrade's offerings and suits, from the bag's cells.
public class EquipTests
{
    const string Tab = "TotalWindow/Root/Tab/PlayerTab";
    const string Op = "DetailWindow/mTrBottom/mGridOp/mGoStBtn(Clone)#";

    static void Do(string command, string shown = null) { BagTests.Do(command, shown); }

    static ItemInfo Item(int configId) { return BagManager.GetInst().GetItemInfobyConfigId(configId).FirstOrDefault(); }

    static EquipItemInfo Worn(ItemSubType slot) { return PlayerInfo.instance.GetEquip(slot); }

    // A new player at level 22 with 100 gold, the bag open on its equipment page: the four copper rings in cells 0-3,
    // then the armour, the long sword, the cap and the two pairs of gloves.
    static void Ready()
    {
        BagTests.NewPlayerWithItems();
        PlayerInfo.instance.level = 22;
        PlayerInfo.instance.gold = 100;
        Do("click MainWindow.OpenBagWindow", "mLabGold: 100");
        Do("click " + Tab + "/Page/equip");
        BagTests.InCell(6, 301);
    }

    // The cap is worn from its cell and raises the stats; the long sword asks more proficiency (notice 40); the worn sword
    // is strengthened once for 50 gold and then refused for the 5000 the next level costs (notice 8).
    [Fact]
    public void WearTheCapIsRefusedTheSwordAndStrengthensUntilTheGoldRunsOut()
    {
        Ready();
        int maxHp = PlayerInfo.instance.maxHp;
        Do("click " + Tab + "/mScrollViewBag/6 BagItemUI.OnClickItem", "mLabName: Leather Cap");
        Assert.Contains("Property3(Clone)/Value: 20\n", Program.Screen());
        Do("click " + Op + "1", "MaxHp/Value: " + (maxHp + 20));
        Assert.Equal(301, Worn(ItemSubType.Helmet).configId);

        BagTests.InCell(5, 302);
        Do("click " + Tab + "/mScrollViewBag/5 BagItemUI.OnClickItem", "mLabName: Long Sword");
        Do("click " + Op + "1", "Your Sword proficiency is too low for this weapon.");
        Assert.NotNull(Item(302));

        Do("click " + Tab + "/Equip/Sword EquipItemUI.OnClickItem", "name: Strengthen");
        Do("click " + Op + "2", "mLabCostGold: 50/100");
        Do("click EquipStrengthenWindow.OnClickStrengthen", "mLabName: Short Sword +1");
        Assert.Equal(50, PlayerInfo.instance.gold);
        Do("click EquipStrengthenWindow.OnClickStrengthen", "Not enough gold.");
        Assert.Equal(1, Worn(ItemSubType.Sword).strengthenLevel);
    }

    // Each level costs its own row (strengthenID * 1000 + next level; none left costs more than any gold) and adds the
    // strengthen property times level / 100. The cap is the smaller of the player's level and ten per floor reached:
    // the window shows which one stops it (800 for the level, 801 for the floors).
    [Fact]
    public void StrengthenCostsAndAddsByLevelUpToTheSmallerCap()
    {
        Ready();
        EquipItemInfo sword = Worn(ItemSubType.Sword);
        Assert.Equal(new[] { 50, 5000, int.MaxValue }, new[] { 0, 1, 2 }.Select(l => { sword.strengthenLevel = l; return sword.strengthenCostGold; }));
        Assert.Equal(5 + 2, sword.GetProperty(PropertyType.PhysicalAttack));

        Assert.Equal(1, PlayerInfo.instance.highestFloor);
        Assert.Equal(10, sword.maxStrengthenLevel);
        sword.strengthenLevel = 10;
        UIManager.Instance.OpenWindow<EquipStrengthenWindow>().SetEquip(sword);
        TestGame.Until(() => Program.Screen().Contains("Strengthened as far as the floors you reached allow."));
        Assert.DoesNotContain("mLabCostGold", Program.Screen());

        PlayerInfo.instance.level = 5;
        Assert.Equal(5, sword.maxStrengthenLevel);
        UIManager.Instance.OpenWindow<EquipStrengthenWindow>().SetEquip(sword);
        TestGame.Until(() => Program.Screen().Contains("Strengthened as far as your level allows."));
    }

    // A ring's wash costs two stones at its rank: none in the bag is refused (notice 109); with three, a wash rerolls its
    // trait into the waiting list and costs two, and replacing keeps the reroll.
    [Fact]
    public void AWashIsRefusedWithoutStonesAndRerollsWithThem()
    {
        Ready();
        EquipItemInfo ring = (EquipItemInfo)Item(305);
        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(ring);
        Do("click " + Op + "3", "mLabCostStone: 2/0");
        Do("click EquipWashWindow.OnClickWash", "Not enough wash stones.");
        Assert.False(ring.hasTempSpectProperty);

        BagManager.GetInst().AddItem(BagManager.washStone, 3);
        Do("click EquipWashWindow.OnClickWash", "mLabCostStone: 2/1");
        SpecPropertyInfo rerolled = ring.tempPropertyList.Single();
        Do("click EquipWashWindow.OnClickReplace");
        Assert.Same(rerolled, ring.specPropertyList.Single());
        Assert.False(ring.hasTempSpectProperty);
    }

    // One ring is refused (notice 98); the three others put in through DetailWindow make four, which become a silver
    // ring for 50 gold; the quick-use card offers it, and its use wears it.
    [Fact]
    public void FourRingsAdvanceIntoTheNextAndTheCardWearsIt()
    {
        Ready();
        var rings = BagManager.GetInst().GetItemInfobyConfigId(305);
        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(rings[0]);
        Do("click " + Op + "2", "mLabCost: 50/100");
        Do("click EquipAdvancedWindow.OnClickCombin", "Advancing takes four Ring pieces of the same rank.");
        foreach (ItemInfo ring in rings.Skip(1))
        {
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(ring, ItemDetailOpenFrom.select);
            Do("click " + Op + "1");
        }
        Do("click EquipAdvancedWindow.OnClickCombin", "mName: Silver Ring");
        Assert.Null(Item(305));
        Assert.Equal(50, PlayerInfo.instance.gold);

        Do("click QuickUseWindow/mTrRoot/QuickShowUI(Clone) QuickShowUI.OnClickUse");
        Assert.Equal(306, Worn(ItemSubType.Ring).configId);
    }

    // A ring put in leaves the bag while the merge's effect plays: the merge does not go ahead, and the gold and the
    // other rings are all still there.
    [Fact]
    public void AMaterialGoneDuringTheEffectTakesNeitherGoldNorTheOthers()
    {
        Ready();
        var rings = BagManager.GetInst().GetItemInfobyConfigId(305);
        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(rings[0]);
        Do("click " + Op + "2", "mLabCost: 50/100");
        foreach (ItemInfo ring in rings.Skip(1))
        {
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(ring, ItemDetailOpenFrom.select);
            Do("click " + Op + "1");
        }
        Do("click EquipAdvancedWindow.OnClickCombin");
        Assert.True(BagManager.GetInst().RemoveItem(rings[3]));
        Program.RunFor(1);
        Assert.Equal(100, PlayerInfo.instance.gold);
        Assert.Equal(3, BagManager.GetInst().GetItemInfobyConfigId(305).Count);
        Assert.Null(Item(306));
    }

    // The result's quality is drawn from the materials' qualities by their weights at that rank (equipAdvancedParam
    // "0,4,2,1": green weighs 2, blue 1), so two green and two blue rings give green 2/3 and blue 1/3, never another.
    [Fact]
    public void TheAdvancedQualityIsOneOfTheMaterials()
    {
        BagTests.NewPlayerWithItems();
        var mats = new[] { 2, 2, 3, 3 }.Select(q => (ItemInfo)ItemInfo.NewItemInfo(305, 1, q)).ToList();
        var rates = CombinManager.GetInst().GetAdvancedEquip(1, mats);
        Assert.Equal(new[] { 2, 3 }, rates.Select(n => n.quality));
        Assert.Equal(2f / 3, rates[0].rate, 3);
        var drawn = Enumerable.Range(0, 300).Select(i => CombinManager.GetInst().GetAdvancedQuality(1, mats)).Distinct().OrderBy(q => q);
        Assert.Equal(new[] { 2, 3 }, drawn);
    }

    // The sleeping blade's summon opens the offerings; a slot asks for a long sword above 10 attack, chosen in
    // ItemSelectWindow and handed in through DetailWindow's use: it leaves the bag and the slot is done.
    [Fact]
    public void AnOfferingHandedInFinishesItsUpgradeSlot()
    {
        Ready();
        BagManager.GetInst().AddItem(34024);
        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(Item(34024));
        Do("click " + Op + "3", "Offerings 0/300");
        Do("click EquipUpWindow/mScroll/0 EquipUpItemUI.OnClickUI", "Hand in a Long Sword with Attack above 10.");
        Do("click ItemSelectWindow/mScroll/0 ItemSelectUI.OnClickItem", "name: Use");
        Do("click " + Op + "1", "Offerings 1/300");
        Assert.True(PlayerInfo.instance.HasFinishShengJian(0));
        Assert.Null(Item(302));
    }

    // The cap and the gloves are one suit of two: worn pieces are counted, the first effect (defense +10) counts from one
    // piece, and the suit's window lists each count with the effects it reaches.
    [Fact]
    public void WornSuitPiecesAreCountedAndTheSuitWindowShowsEachCount()
    {
        Ready();
        EquipItemInfo cap = (EquipItemInfo)Item(301);
        PlayerInfo.instance.WearEquip(cap);
        Assert.Equal(1, PlayerInfo.instance.equipSuitCtrl.GetSuitEquipCount(1));
        Assert.Equal(5 + 10, PlayerInfo.instance.GetProperty(PropertyType.PhysicalDefense, PropertyPart.all));
        PlayerInfo.instance.WearEquip((EquipItemInfo)Item(304));
        Assert.Equal(2, PlayerInfo.instance.equipSuitCtrl.GetSuitEquipCount(1));

        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(cap);
        TestGame.Until(() => Program.Screen().Contains("Wayfarer (2/2)"));
        Do("click DetailWindow/mTrRoot/mTrSuit/mTrSuitProperty/EquipSuitProperty(Clone)/tips", "[EquipSuitWindow]");
        string screen = Program.Screen();
        Assert.Contains("mGrid/mStGo: 1 pieces:   (1)Defense +10\n", screen);
        Assert.Contains("mGrid/mStGo(Clone): 2 pieces:   (1)Defense +10\n(2)Gold found +", screen);
    }
}
