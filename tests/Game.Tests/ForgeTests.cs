using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The forge, the meets and the invitation, as the player's touches take them.
public class ForgeTests
{
    const string Tab = "TotalWindow/Root/Tab/ForgeTab";

    // The forge tab is refused until function 5 opens (on floor 2 and up; here town4). The worn sword is picked; a
    // forge with no material is refused after the confirm; three materials (one of each kind) show their ranges (the
    // ItemInfo slip threw here), and the forge plays, spends them and 100 gold and gives the sword a power from each
    // within its range. Two powers at most are locked.
    [Fact]
    public void TheForgeRefusesWithoutAMaterialThenGivesTheSwordThePowersOfItsMaterials()
    {
        TestGame.NewPlayer();
        Click("MainWindow.OpenBagWindow", "TotalWindow/Root/TabBtn/Forge");
        Shows("This is not open yet.");
        PlayerStage.ChangeStage("town4", new StageParam(2, 8));
        TestGame.Until(() => Program.Screen().Contains("map town4 (Hill Fort)") && Program.Screen().Contains("label level:"));
        foreach (int mat in new[] { 50001, 50002, 50003, 15 }) BagManager.GetInst().AddItem(mat, 2);
        PlayerInfo.instance.gold = 150;
        Click("MainWindow.OpenBagWindow", "TotalWindow/Root/TabBtn/Forge");
        Shows("ForgeTab/mLabName: Short Sword");

        Click(Tab + " ForgeTab.OnClickForge");
        Shows("Fewer than three materials");
        Click("ConfirmWindow.OnClickOk");
        Shows("Pick a material first.");
        for (int cell = 0; cell < 3; cell++) Click(Tab + "/mScrollMats/" + cell + " MatItemUI.OnClickItem");
        Shows("Name: Fire attack\n  label Root/Tab/ForgeTab/mGrid2/Property1(Clone)/Value: 8 ~ 16");
        Click(Tab + " ForgeTab.OnClickForge");
        TestGame.Until(() => PlayerInfo.instance.gold == 50);
        var powers = new SortedDictionary<int, int>();
        foreach (var p in PlayerInfo.instance.GetEquip(ItemSubType.Sword).forgeAttributeSet) powers[p.Key] = p.Value;
        Assert.Equal(new[] { PropertyType.FireAttack, PropertyType.ThunderAttack, PropertyType.IceAttack }, powers.Keys.Select(k => (PropertyType)k));
        Assert.All(powers.Values, v => Assert.InRange(v, 8, 16));
        Assert.Equal(1, BagManager.GetInst().GetItemCount(50002));

        Transform rows = UnityEngine.Object.FindObjectsOfType<ForgeTab>()[0].transform.Find("mGrid1");
        for (int row = 0; row < 3; row++) UICamera.Click(rows.GetChild(row).Find("lock").gameObject);
        Shows("Two powers at most can be locked.");
    }

    // A new player's code (the web server's stand-in answers invite_count with it): the own code is refused at once,
    // another one by the server.
    [Fact]
    public void TheOwnInvitationCodeAndAnUnknownOneAreRefused()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            Click("MinMapWindow.OnClickOpenSystem", "SystemWindow.OnClickInvitation");
            Shows("label mLabCode: " + MainGame.gameServerID);
            Program.Type("InvitationWindow/mInputNum", MainGame.gameServerID);
            Click("InvitationWindow.OnInputInvitationCode");
            Shows("That is your own code.");
            Program.Type("InvitationWindow/mInputNum", "ABC123");
            Click("InvitationWindow.OnInputInvitationCode");
            Shows("The code was not accepted.");
        });
    }

    // Meets come on floor 4 (town4, scene layer 4, entered as a portal would): time away on the server's clock brings
    // two, and the coming back sets the timer. Short of the pedlar's 200 gold the OK is refused and the meet is spent;
    // the next one paid gives the forge ores.
    [Fact]
    public void AMeetShortOfGoldIsRefusedAndSpentThenOnePaidGivesItsReward()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            PlayerStage.ChangeStage("town4", new StageParam(2, 8));
            TestGame.Until(() => Program.Screen().Contains("map town4 (Hill Fort)") && PlayerInfo.instance.highestFloor == 4);
            PlayerLoop.ApplicationPause(true);
            s.clockShift = 2 * 3600;
            PlayerLoop.ApplicationPause(false);
            TestGame.Until(() => IapManager.GetInst().meetCount == 2);

            PlayerInfo.instance.gold = 150;
            Meet("for 200 Gold. (You have too little for it.)");
            Click("MeetWindow.OnClickOk");
            Shows("Not enough gold.");
            Assert.Equal((150, 1, null), (PlayerInfo.instance.gold, (int)IapManager.GetInst().meetCount, HangUpManager.GetInst().nowMeetInfo));

            PlayerInfo.instance.gold = 250;
            Meet("for 200 Gold.");
            Click("MeetWindow.OnClickOk");
            Shows("label mLabDes: The pedlar counts the coins and hands you the bundle.");
            Assert.Equal((50, 1, 0), (PlayerInfo.instance.gold, BagManager.GetInst().GetItemCount(50003), (int)IapManager.GetInst().meetCount));
        });
    }

    // The meet timer (set 60 to 800 s ahead) runs out; the mini map's meet button opens the meet.
    static void Meet(string _price)
    {
        FieldInfo timer = typeof(HangUpManager).GetField("mLastMeetTime", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.InRange((float)timer.GetValue(HangUpManager.GetInst()) - Time.realtimeSinceStartup, 50, 800);
        timer.SetValue(HangUpManager.GetInst(), Time.realtimeSinceStartup);
        TestGame.Until(() => HangUpManager.GetInst().nowMeetInfo != null);
        Click("MinMapWindow.OnClickMeet");
        Shows("label mLabInfo: A pedlar on the road offers a bundle of forge ores " + _price + "\n");
    }

    static void Click(params string[] _targets)
    {
        foreach (string target in _targets)
        {
            string[] parts = target.Split(' ');
            Assert.Equal("clicked " + parts[0], Program.Click(parts[0], parts.Length > 1 ? parts[1] : null));
        }
    }

    static void Shows(string _text)
    {
        TestGame.Until(() => Program.Screen().Contains(_text));
    }
}
