using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The hero's model chosen in ModelChooseWindow, and the screens opened from the bag's tabs, the challenges, the tower
// and the system window: the abilities, the adventure bonuses, a stat's text, a mercenary's stats, skill books and
// combine view, the challenge rewards, the tower's start floors and the web view.
public class PlayerScreenTests
{
    const string Model = "ModelChooseWindow/mScrollView/1";
    const string Slave = "TotalWindow/Root/Tab/SlaveTab";

    static void Do(string command, string shown = null) { BagTests.Do(command, shown); }

    // At level 20 (the bag shows the model choice) a player is refused the Woodsman without stones (206), buys five
    // Fashion Stones in the gold shop and calls him with them; his axe row shows its proficiency. Chosen, he is the
    // player's model and his sword and axe are the rows of the full stats, the axe's row opening its proficiency.
    [Fact]
    public void TheWoodsmanIsCalledWithStonesAndChosenForHisModelAndWeapons()
    {
        TestGame.NewPlayer();
        PlayerInfo.instance.level = 20;
        PlayerInfo.instance.gold = 15;
        Do("click MainWindow.OpenBagWindow", "PlayerTab/mLabGold: 15");
        Do("click TotalWindow/Root/Tab/PlayerTab PlayerTab.OnClickChangeModel", "mScrollView/1/mTrBuy/mLabCost: 5");
        Do("click " + Model + " ModelItemUI.OnClickBuy", "Not enough Fashion Stones.");
        Do("click ModelChooseWindow.OnClickClose");
        Do("click TotalWindow/Root/Tab/PlayerTab PlayerTab.OnClickShop", "mLabName: Fashion Stone");
        string row = Regex.Match(Program.Screen(), @"mScrollGoldShop/(\d+)/mLabName: Fashion Stone\n").Groups[1].Value;
        const string Gold = "ShopWindow/mTrTab/GoldShopTab";
        Do("click " + Gold + "/mScrollGoldShop/" + row + " GoldShopItemUI.OnClickBuy");
        Do("type " + Gold + "/mInputNum 5");
        Do("click " + Gold + " GoldShopTab.OnInputChange");
        Do("click " + Gold + " GoldShopTab.OnClickBuyShopItem", "mLabGold: 0");
        Do("click ShopWindow.OnClickClose");

        Do("click TotalWindow/Root/Tab/PlayerTab PlayerTab.OnClickChangeModel", "mLabNowCount: 5");
        Do("click " + Model + "/weapon1", "mLabName: Axe proficiency");
        Do("click WeaponProficiencyWindow.OnClickClose");
        Do("click " + Model + " ModelItemUI.OnClickBuy", "mLabNowCount: 0");
        Assert.Contains("mScrollView/1/mTrCanCall/Label: Choose", Program.Screen());
        Assert.Equal(1, PlayerInfo.instance.heroID);
        Do("click " + Model + " ModelItemUI.OnClickChoose");
        Assert.Equal((2, "1,2"), (PlayerInfo.instance.heroID, string.Join(",", PlayerInfo.instance.weaponTypeList)));
        Assert.StartsWith("Woodsman", PlayerStage.Instance.player.canvas.name);
        Assert.NotNull(PlayerInfo.instance.GetEquip(ItemSubType.Sword));

        const string Detail = "TotalWindow/Root/Tab/PlayerTab PlayerTab.OnClickPlayerDetailProperty";
        Do("click " + Detail, "mScrollView/0/mLabTitle: Health");
        Transform axe = Object.FindObjectsOfType<PlayerAllPropertyWindow>()[0].transform.Find("mGrid").GetChild(1);
        UICamera.Click(axe.Find("icon").gameObject);
        TestGame.Until(() => Program.Screen().Contains("mLabName: Axe proficiency"));
    }

    // Each screen from where the game opens it: the learned abilities, a stat's text, the adventure bonuses (against
    // their cap, row 96013), a mercenary's stats, exp and skill books (from floor 4), the combine's view
    // of two level 30 mercenaries, the challenge rewards, the tower's start floors (every ten up to fifteen below the
    // best) and the web view that keeps the review page's address until it closes.
    [Fact]
    public void EachScreenOpensFromItsButtonAndShowsItsRows()
    {
        TestGame.NewPlayer();
        Utils.OpenDailog(DialogChoiceInfo.NewDialogChoiceInfo(60, null).nextDialog);
        Do("click DialogWindow.OnClickCloseDialog", "node0/name: Toughness");
        Do("click AbilityChooseWindow/mGrid/node0/op", "You learned Toughness.");
        Do("click MainWindow.OpenBagWindow");
        Do("click TotalWindow/Root/TabBtn/Skill");
        Do("click TotalWindow/Root/Tab/AbilityTab AbilityTab.OnClickOpenAbilityTips", "0/mLabDes: Max health +10.");
        Do("click MyAbilityWindow.OnClickClose");

        Do("click TotalWindow/Root/TabBtn/Player");
        Do("click TotalWindow/Root/Tab/PlayerTab PlayerTab.OnClickPlayerDetailProperty", "3/mLabTitle: Defense");
        Do("click PlayerAllPropertyWindow/mScrollView/2", "mLabText: Attack: the damage of each blow you strike.");
        Do("click TextWindow.OnClickClose");
        Do("click PlayerAllPropertyWindow.OnClickAdventureAttribute", "PhysicalAttack/now: [00ff00]0[-]/40");
        Assert.Contains("MaxHp/name: Health", Program.Screen());
        Do("click AdventureAttributeWindow.OnClickClose");
        Do("click PlayerAllPropertyWindow.OnClickClose");

        PlayerInfo.instance.AddSlaveInfo(1);
        PlayerInfo.instance.AddSlaveInfo(3);
        Do("click TotalWindow/Root/TabBtn/Slave");
        Do("click " + Slave + " SlaveTab.OnClickDetailAttribute", "mScrollView/3/mLabValue: 3");
        Assert.Contains("label mLabName: Goblin", Program.Screen());
        Do("click SlaveAllPropertyWindow.OnClickClose");
        Do("click " + Slave + " SlaveTab.OnClickExp", "mLabText: Exp 0/100");
        Do("click TextWindow.OnClickClose");
        Do("click " + Slave + "/pageBtn/ability");
        Assert.DoesNotContain("op0/name", Program.Screen());
        PlayerInfo.instance.highestFloor = 4;
        Do("click " + Slave + "/pageBtn/info");
        Do("click " + Slave + "/pageBtn/ability");
        Do("click " + Slave + "/mGridOp/op0", "mTrEmpty/Label: No skill books");
        Do("click SlaveAbilityChooseWindow.OnClickClose");
        foreach (SlaveInfo s in PlayerInfo.instance.GetSlaveInfoList()) s.level = 30;
        Do("click " + Slave + "/pageBtn/info");
        Do("click " + Slave + " SlaveTab.OnClickCombin", "[SlaveCombinWindow]");
        Do("click SlaveCombinWindow.OnClickChooseSlave", "mScroll/0/mLabName: Hound");
        Do("click SlaveChooseWindow/mScroll/0 SlaveChooseItemUI.OnClickSlave");
        Do("click SlaveCombinWindow.OnClickView", "mTrHelpHead/name: Hound");
        Assert.Matches(@"grow/PhysicalAttack/value: \S+~\S+\n", Program.Screen());
        Do("click SlaveCombinViewWindow.OnClickClose");
        Do("click SlaveCombinWindow.OnClickClose");
        Do("click TotalWindow.OnClickClose");

        Do("click MinMapWindow.OnClickChallenge");
        Do("click ChallengeWindow.OnClickShowAward", "mTrEmpety/Label: No rewards yet");
        Do("click ChallengeRewardWindow.OnClickClose");
        Do("click ChallengeWindow.OnClickClose");

        PlayerInfo.instance.towerMaxLevel = 40;
        Do("click MinMapWindow.OnClickTower");
        Do("click TowerWindow.OnClickChooseStartFloor", "mScroll/3/mLabName: 25");
        Assert.Contains("mScroll/2/mLabName: 21", Program.Screen());
        Do("click TowerChooseWindow/mScroll/1 TransferItemUI.OnClickItem");
        Assert.DoesNotContain("[TowerChooseWindow]", Program.Screen());
        Assert.Contains("mLabStartLevel: 11", Program.Screen());
        Do("click TowerWindow.OnClickClose");

        Do("click MinMapWindow.OnClickOpenSystem");
        Do("click SystemWindow.OnClickAppStore");
        TestGame.Until(() => Object.FindObjectsOfType<UniWebView>().Length == 1);
        UniWebView web = Object.FindObjectsOfType<UniWebView>()[0];
        Assert.Equal(("https://www.taptap.com/app/18816/review", true), (web.Url, web.Visible));
        Do("click WebWindow.OnClickClose");
        Assert.False(web.Visible);
    }
}
