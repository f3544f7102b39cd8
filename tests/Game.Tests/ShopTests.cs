using System.Linq;
using UnityEngine;
using Xunit;

// The shops, a purchase (never paid), the recharge awards, the newcomer's gift, the store and a chest's lottery, as the
// player's taps reach them.
public class ShopTests
{
    const string Gold = "ShopWindow/mTrTab/GoldShopTab";
    const string Bag = "TotalWindow/Root/Tab/PlayerTab";

    static void Do(string command, string shown = null) { BagTests.Do(command, shown); }

    static void OpenGoldShop()
    {
        TestGame.NewPlayer();
        UIManager.Instance.OpenWindow<ShopWindow>().SetShowPage(ShopType.goldShop);
    }

    // The bag's shop: with no gold the potion is refused (notice 8); with 100, three cost 30 and go to the bag. The gem
    // shop's idle pass is refused without the gems (20).
    [Fact]
    public void ABuyInTheGoldShopPaysAndFillsTheBag()
    {
        TestGame.NewPlayer();
        Do("click MainWindow.OpenBagWindow", "PlayerTab/mLabGold: 0");
        Do("click " + Bag + " PlayerTab.OnClickShop", "mScrollGoldShop/0/mLabName: Healing Potion");
        Do("click " + Gold + "/mScrollGoldShop/0 GoldShopItemUI.OnClickBuy");
        Do("click " + Gold + " GoldShopTab.OnClickBuyShopItem", "Not enough gold.");
        PlayerInfo.instance.gold = 100;
        Do("type " + Gold + "/mInputNum 3");
        Do("click " + Gold + " GoldShopTab.OnInputChange");
        Do("click " + Gold + " GoldShopTab.OnClickBuyShopItem", "Bought.");
        Assert.Equal((70, 3), (PlayerInfo.instance.gold, BagManager.GetInst().GetItemCount(101)));

        Do("click ShopWindow/Page/moneyShop", "mScrollMoneyShop/0/mLabName: Idle Pass");
        Do("click ShopWindow/mTrTab/MoneyShopTab/mScrollMoneyShop/0 MomeyShopItemUI.OnClickBuy", "Not enough gems.");
        Assert.Equal(0, (int)IapManager.GetInst().FindMallInfo(1).buyCount);
    }

    // A row waits for its floor: the transfer scroll (floor 2) is not in a new player's shop, and is from floor 2.
    [Fact]
    public void TheTransferScrollIsSoldFromFloorTwo()
    {
        OpenGoldShop();
        TestGame.Until(() => Program.Screen().Contains("mScrollGoldShop/0/mLabName: Healing Potion"));
        Assert.DoesNotContain("mLabName: Transfer Scroll", Program.Screen());
        Do("click ShopWindow.OnClickClose");
        PlayerInfo.instance.highestFloor = 2;
        UIManager.Instance.OpenWindow<ShopWindow>().SetShowPage(ShopType.goldShop);
        TestGame.Until(() => Program.Screen().Contains("mLabName: Transfer Scroll"));
    }

    // The count stays within 1 and what the gold pays for: with 25 gold a 10-gold potion takes 99 typed as 2 and 0 as 1,
    // and + stops at 2; with no gold it is 1 and its total shows red.
    [Fact]
    public void TheCountStaysWithinOneAndWhatIsAffordable()
    {
        OpenGoldShop();
        PlayerInfo.instance.gold = 25;
        foreach ((string typed, string count) in new[] { ("99", "2"), ("0", "1") })
        {
            Do("type " + Gold + "/mInputNum " + typed);
            Do("click " + Gold + " GoldShopTab.OnInputChange", "mInputNum/label: " + count + "\n");
        }
        for (int i = 0; i < 3; i++) Do("click " + Gold + "/mGoAdd");
        Assert.Contains("GoldShopTab/mLabSumPrice: 20\n", Program.Screen());

        PlayerInfo.instance.gold = 0;
        Assert.Contains("GoldShopTab/mInputNum/label: 1\n", Program.Screen());
        Assert.Equal(Color.red, UIManager.Instance.FindWindow<ShopWindow>().transform.Find("mTrTab/GoldShopTab/mLabSumPrice").GetComponent<UILabel>().color);
    }

    // A gold box pays its 100 and 10 more for each box bought before, up to the fifth: after four, three boxes pay 140,
    // 150 and 150, and the count stops at five.
    [Fact]
    public void AGoldBoxPaysMoreForEachBoughtBeforeUpToTheFifth()
    {
        OpenGoldShop();
        IapManager iap = IapManager.GetInst();
        iap.money = 30;
        iap.goldBoxBuyCount = 4;
        Do("click " + Gold + "/mGridPage/money", "mScrollGoldShop/0/mLabName: Gold Box");
        Do("click " + Gold + "/mScrollGoldShop/0 GoldShopItemUI.OnClickBuy", "mLabDes: Holds 140 gold. Each box bought adds 10 more");
        Do("type " + Gold + "/mInputNum 3");
        Do("click " + Gold + " GoldShopTab.OnInputChange");
        Do("click " + Gold + " GoldShopTab.OnClickBuyShopItem", "mLabDes: Holds 150 gold.\n");
        Assert.Equal((0, 440, 5), (iap.money, PlayerInfo.instance.gold, iap.goldBoxBuyCount));
    }

    // Recharge, open by the server's time answer: Ali's order is refused (FAILED) and the wait ends; WeChat without its
    // SDK says so (notice 94); after each the next buy asks for the platform again. Nothing is paid or counted, and the
    // recharge awards show the gems still needed.
    [Fact]
    public void APurchaseFromTheShopEndsUnpaidAndTheNextIsAsked()
    {
        ServerTests.WithServer(null, s =>
        {
            OpenGoldShop();
            IapManager iap = IapManager.GetInst();
            Do("click " + Gold + " GoldShopTab.OnClickPurchase", "gird/node0/name: A pouch of gems");
            foreach (string platform in new[] { "OnClickAli", "OnClickWechat" })
            {
                Do("click PurchaseWindow/gird/node0/buy", "[PurchaseConfirmWindow]");
                Do("click PurchaseConfirmWindow." + platform);
                TestGame.Until(() => !Program.Screen().Contains("[WaitForLoadingWindow]"));
                Do("click PurchaseConfirmWindow.OnClickClose");
            }
            Assert.Contains("[ConfirmWindow]", Program.Screen());
            Do("click PurchaseWindow/gird/node0/buy", "[PurchaseConfirmWindow]");
            Assert.Equal((0, 0), (iap.money, iap.rechargeCount));

            Do("click PurchaseWindow.OnOpenRechargeAwardWindow", "mScroll/0/mLabCount: 60 more gems to unlock");
            Assert.Contains("mScroll/1/mLabCount: 300 more gems to unlock", Program.Screen());
        });
    }

    // The newcomer's gift opens tier by tier: the first (level 1) pays the experience to level 25 and a cap, its tip
    // naming the next tier's level; the next waits for level 30, its get button hidden and refused, and pays once ten
    // Veteran's Journals from the book page have brought level 30. The cap goes into the store and out again.
    [Fact]
    public void TheNewcomersGiftOpensByLevelAndItsCapIsStored()
    {
        TestGame.NewPlayer();
        BagManager.GetInst().AddItem(70002, 1, false);
        Do("click MainWindow.OpenBagWindow", "PlayerTab/mLabGold: 0");
        Do("click " + Bag + "/mScrollViewBag/0 BagItemUI.OnClickItem", "mLabTips: The next gift opens at level 30.");
        Do("click NewGiftWindow.OnClickGet", "label level: 25");
        Do("click " + Bag + "/mScrollViewBag/0 BagItemUI.OnClickItem", "mLabTips: Opens at level 30.");
        Assert.DoesNotContain("-> OnClickGet", Program.Screen());
        Assert.StartsWith("refused", Program.Click("NewGiftWindow.OnClickGet", null));
        Assert.Equal(1, (int)PlayerInfo.instance.newGiftIndex);
        Do("click NewGiftWindow.OnClickClose");
        PlayerInfo.instance.gold = 1000;
        Do("click " + Bag + " PlayerTab.OnClickShop", "mLabName: Healing Potion");
        Do("click " + Gold + "/mGridPage/book", "mScrollGoldShop/3/mLabName: Veteran's Journal");
        Do("click " + Gold + "/mScrollGoldShop/3 GoldShopItemUI.OnClickBuy");
        Do("type " + Gold + "/mInputNum 10");
        Do("click " + Gold + " GoldShopTab.OnInputChange");
        Do("click " + Gold + " GoldShopTab.OnClickBuyShopItem", "label level: 30");
        Do("click ShopWindow.OnClickClose");
        Do("click " + Bag + "/mScrollViewBag/0 BagItemUI.OnClickItem", "mTrOpen/get -> OnClickGet");
        Do("click NewGiftWindow.OnClickGet");
        Assert.Equal((1000, 0), ((int)PlayerInfo.instance.gold, BagManager.GetInst().GetItemCount(70002)));

        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(BagManager.GetInst().GetItemInfobyConfigId(301).First());
        Do("click DetailWindow/mTrBottom/mGridOp/mGoStBtn(Clone)#3", "Put in the store.");
        Do("click " + Bag + "/Page/equip");
        Do("click " + Bag + " PlayerTab.OnClickStore", "mLabCount: 1/100");
        Assert.Equal(0, BagManager.GetInst().GetItemCount(301));
        Do("click StoreWindow/mScrollViewBag/0 BagItemUI.OnClickItem", "mGoStBtn(Clone)/name: Take out");
        Do("click DetailWindow/mTrBottom/mGridOp/mGoStBtn(Clone)#1", "mLabCount: 0/100");
        Assert.Equal(1, BagManager.GetInst().GetItemCount(301));
    }

    // A chest whose reward names a lottery opens it: the three reels run and stop one after another, and the first
    // reel's prize is won once (closing does not pay it again).
    [Fact]
    public void AChestsLotteryRunsItsReelsAndPaysOnce()
    {
        TestGame.NewPlayer();
        PlayerStage.ChangeStage("treasury", new StageParam(1, 7));
        TestGame.Until(() => Stage.curstage is DungeonStage);
        TestGame.InMap();
        int before = Prize();
        DungeonTests.Press(1, () => Program.Screen().Contains("[LotteryWindow]"));
        TestGame.Until(() => Prize() > before, 30);
        Assert.All(Object.FindObjectsOfType<LotterySlotItemUI>(), r => Assert.False(r.Running));
        int won = Prize();
        Do("click LotteryWindow.OnClickClose");
        Assert.Equal(won, Prize());
    }

    // The adventure bonuses count in the stats up to their cap (row 96013, health 200): a new player's 100 and the
    // first story's 10, the lottery's health prize four times over, and nothing past the cap.
    [Fact]
    public void AdventureBonusesCountUpToTheirCap()
    {
        TestGame.NewPlayer();
        PlayerInfo p = PlayerInfo.instance;
        Assert.Equal(110, p.maxHp);
        p.AdditionalProperty(70030, 4);
        Assert.Equal(150, p.maxHp);
        p.AdditionalProperty(70030, 20);
        Assert.Equal((300, 250), (p.maxHp, p.GetAdditionalProperty(PropertyType.MaxHp)));
    }

    // What the lottery's packs pay: skill points and the added health and attack of the floor's properties.
    static int Prize()
    {
        PlayerInfo p = PlayerInfo.instance;
        return p.skillPoint + p.GetAdditionalProperty(PropertyType.MaxHp) + p.GetAdditionalProperty(PropertyType.PhysicalAttack);
    }
}
