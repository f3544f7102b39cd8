using Xunit;

// Growth: the player's level, the first ability and the Skill tab, ability exp and upgrade, the talent tree and weapon
// proficiency. Books, insight, tomes, crystals and manuals are given through the bag's own AddItem.
public class GrowthTests
{
    const string Tab = "TotalWindow/Root/Tab/AbilityTab";
    const string Op = "DetailWindow/mTrBottom/mGridOp/mGoStBtn(Clone)#";

    static void Do(string command, string shown = null) { BagTests.Do(command, shown); }

    static PlayerInfo player { get { return PlayerInfo.instance; } }

    // The first ability: dialog choice 60 leads to the line whose event opens AbilityChooseWindow; a row's op learns it.
    static void ChooseFirstAbility(int row, string name)
    {
        Utils.OpenDailog(DialogChoiceInfo.NewDialogChoiceInfo(60, null).nextDialog);
        TestGame.Until(() => Program.Screen().Contains("Every adventurer carries one skill"));
        Do("click DialogWindow.OnClickCloseDialog", "node" + row + "/name: " + name);
        Do("click AbilityChooseWindow/mGrid/node" + row + "/op", "You learned " + name + ".");
    }

    // Of the six skill slots the sixth is locked: a press asks to open more (notice 251), and OK opens the gem shop.
    [Fact]
    public void ALockedSkillSlotAsksThenOpensTheGemShop()
    {
        TestGame.NewPlayer();
        ChooseFirstAbility(0, "Toughness");
        Do("click MainWindow.OpenBagWindow", "Root/Tab/PlayerTab/");
        Do("click TotalWindow/Root/TabBtn/Skill", "AbilityTab/mLabEquipName: Equipped 1/5");
        Do("click " + Tab + "/actor/mScrollOwner/5 AbilityItemUI.OnClickAbility", "This skill slot is locked. Open more slots in the gem shop?");
        Do("click ConfirmWindow.OnClickOk", "MoneyShopTab/mScrollMoneyShop/0/mLabName: Idle Pass");
    }

    // Exp from a kill raises the level; the bag hides the talent tree (below floor 4) and the model choice (below level
    // 20); the Skill tab is refused until the first ability, chosen at the dialog, opens it; a raise without book or
    // insight is refused, then a book and insight raise it; a reset tome is given (its button shows at the tab's next
    // refresh); it is taken off and put back on; the tome returns it to level 1 (the tab shows it) for insight. From
    // floor 4 a talent is learned and the next refused for points; a manual used from the bag raises the sword's
    // proficiency, shown in the full stats.
    [Fact]
    public void ANewPlayerLevelsLearnsAndRaisesASkillATalentAndProficiency()
    {
        TestGame.NewPlayer();
        player.exp += 150;
        TestGame.Until(() => Program.Screen().Contains("label expText: 50/300"));
        Assert.Contains("label level: 2", Program.Screen());

        Do("click MainWindow.OpenBagWindow", "Root/Tab/PlayerTab/");
        foreach (string hidden in new[] { "PlayerTab.OnClickTree", "PlayerTab.OnClickChangeModel" })
            Assert.StartsWith("refused", Program.Click("TotalWindow/Root/Tab/PlayerTab", hidden));
        Do("click TotalWindow/Root/TabBtn/Skill", "This is not open yet.");
        ChooseFirstAbility(0, "Toughness");
        Do("click TotalWindow/Root/TabBtn/Skill", "AbilityTab/mLabExp: 0/2");
        Assert.Contains("AbilityTab/mLabEquipName: Equipped 1/5", Program.Screen());
        Do("click " + Tab + " AbilityTab.OnClickAddExp", "You have no book or insight for this skill.");
        BagManager.GetInst().AddItem(60001, 1, false);
        BagManager.GetInst().AddItem(12, 3, false);
        Do("click " + Tab + " AbilityTab.OnClickAddExp", "AbilityTab/mLabExp: 0/4");
        Assert.Contains("AbilityTab/mLabLevel: 2", Program.Screen());
        Assert.Equal(2, BagManager.GetInst().GetItemCount(12));
        BagManager.GetInst().AddItem(28, 1, false);
        Do("click " + Tab + " AbilityTab.OnAbilityUpgrade", "AbilityTab/mLabOp: Equip");
        Do("click " + Tab + " AbilityTab.OnAbilityUpgrade", "AbilityTab/mLabOp: Take off");
        Do("click " + Tab + " AbilityTab.OnClickResetAbility", "Reset Toughness? Its 2 exp returns as insight.");
        Do("click ConfirmWindow.OnClickOk", "AbilityTab/mLabLevel: 1");
        Assert.Equal(4, BagManager.GetInst().GetItemCount(12));

        player.highestFloor = 4;
        player.skillPoint = 1;
        Do("click TotalWindow/Root/TabBtn/Player");
        Do("click TotalWindow/Root/Tab/PlayerTab PlayerTab.OnClickTree", "[TreeWindow]");
        Do("click TreeWindow/mScroll/1/icon", "mTrNext/des: Gold found +5");
        Do("click TreeTipsWindow.OnClickLearn", "mScroll/1/level: 1");
        Do("click TreeTipsWindow.OnClickClose");
        Do("click TreeWindow/mScroll/2/icon", "mLabCost: 2/0");
        Do("click TreeTipsWindow.OnClickLearn", "Not enough skill points.");
        Assert.Equal(0, player.GetTreeInfo(2).level);
        Do("click TreeTipsWindow.OnClickClose");
        Do("click TreeWindow.OnClickClose");

        BagManager.GetInst().AddItem(60002, 3, false);
        BagTests.InCell(0, 60002);
        Do("click TotalWindow/Root/Tab/PlayerTab/mScrollViewBag/0 BagItemUI.OnClickItem", "mLabName: Sword Manual");
        Do("click " + Op + "1", "Sword proficiency exp");
        Do("click TotalWindow/Root/Tab/PlayerTab PlayerTab.OnClickPlayerDetailProperty", "ProficiencyNodeUI(Clone)/level: Adept");
        Do("click PlayerAllPropertyWindow/mGrid/ProficiencyNodeUI(Clone)/icon", "mLabExp: 50/200");
        Assert.Contains("mTrNow/info: Disrupt chance +2%", Program.Screen());
    }

    // Exp past the row's exp raises the level and the rest carries on (100 to level 2, 300 to level 3); the level
    // sets the stats of its row (level 3: health +40, attack +4), refills health and mana and plays the level effect;
    // level 5 opens the skills (GameSettingTable); a loss never lowers the level and stops at 0.
    [Fact]
    public void ExpCarriesOverLevelsWhichRefillAndOpenFunctions()
    {
        TestGame.NewPlayer();
        int maxHp = player.maxHp, attack = player.GetProperty(PropertyType.PhysicalAttack);
        player.hp = 40;
        player.exp += 80;
        Assert.Equal((1, 80, 40), (player.level, player.exp, player.hp));
        player.exp += 350;
        Assert.Equal((3, 30, player.maxHp, player.maxMp), (player.level, player.exp, player.hp, player.mp));
        Assert.Equal((maxHp + 40, attack + 4), (player.maxHp, player.GetProperty(PropertyType.PhysicalAttack)));
        TestGame.Until(() => Program.Screen().Contains("label expText: 30/600"));
        Assert.Contains("label level: 3", Program.Screen());
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<ParticleCtrl>(), p => p.name.StartsWith("Level"));

        Assert.False(FunctionManager.GetInst().IsOpenFun(FuncType.roleSkill));
        player.exp += 570 + 1000;
        Assert.Equal((5, 0), (player.level, player.exp));
        Assert.True(FunctionManager.GetInst().IsOpenFun(FuncType.roleSkill));

        player.exp -= 50;
        Assert.Equal((5, 0), (player.level, player.exp));
    }

    // Ability exp runs up the ranks (2 to level 2, 4 to level 3) and stops at the learn cap, keeping the rest; at the
    // cap nothing is taken. From floor 5 the tab counts the upgrade's conditions (0/6); it needs all six (here skill
    // crystals from the bag): with five the up does nothing, with six it raises the cap by 2 and the exp climbs on, the
    // last rank repeating.
    [Fact]
    public void AbilityExpClimbsTheRanksToTheCapThatAnUpgradeRaises()
    {
        TestGame.NewPlayer();
        Assert.True(player.LearnAbility(13001, 8));
        AbilityInfo toughness = player.GetAbilityInfo(13001);
        Assert.Equal((3, 1, true), (toughness.level, toughness.exp, toughness.isMaxLearnLevel));
        Assert.False(player.LearnAbility(13001, 1));
        Assert.Equal(7, toughness.GetTotalExp());

        BagManager.GetInst().AddItem(42, 6, false);
        player.highestFloor = 5;
        Do("click MainWindow.OpenBagWindow", "[TotalWindow]");
        Do("click TotalWindow/Root/TabBtn/Skill", "AbilityTab/mLabExp: 0/6");
        Do("click " + Tab + " AbilityTab.OnClickAddExp", "mLabNextLv: 5");
        for (int n = 0; n < 6; n++)
        {
            if (n == 5)
            {
                Do("click AbilityUpWindow.OnClickUp");
                TestGame.Frames(5);
                Assert.Equal(0, toughness.upLevel);
            }
            Do("click AbilityUpWindow/mTrNode/node" + n, "mLabNotice: Or a Skill Crystal.");
            Do("click ItemSelectWindow/mScroll/0 ItemSelectUI.OnClickItem", "name: Use");
            Do("click " + Op + "1");
            TestGame.Until(() => toughness.IsFinishCondition(n));
        }
        Do("click AbilityUpWindow.OnClickUp");
        TestGame.Until(() => toughness.upLevel == 1, 5);
        Assert.Equal((5, 0), (toughness.maxLearnLevel, BagManager.GetInst().GetItemCount(42)));

        Assert.True(player.LearnAbility(13001, 11));
        Assert.Equal((5, 0, true), (toughness.level, toughness.exp, toughness.isMaxLearnLevel));
    }

    // A talent needs one of its prerequisites: Study needs Thrift 1, Caution Thrift 2 or Study 1. A missing one is
    // refused (notice 214) and costs nothing; Caution learned halves the loss on death. The reset asks first (219); with
    // nothing learned it says so (220), without 100 gems it is refused (20); paid, it returns every point spent, and the
    // next asks 1000 (224).
    [Fact]
    public void TalentsNeedOneOfTheirPrerequisitesAndTheResetReturnsThePoints()
    {
        TestGame.NewPlayer();
        player.skillPoint = 10;
        UIManager.Instance.OpenWindow<TreeWindow>();
        Do("click TreeWindow.OnClickReset", "[ConfirmWindow]");
        Do("click ConfirmWindow.OnClickOk", "No talent is learned yet.");

        Do("click TreeWindow/mScroll/2/icon", "mLabCondition: Needs: [ff0000]Thrift Lv.1[-]");
        Do("click TreeTipsWindow.OnClickLearn", "Learn what this talent needs first.");
        Assert.Equal((0, 10), (player.GetTreeInfo(2).level, player.skillPoint));

        player.GetTreeInfo(1).level = 1;
        Assert.True(player.GetTreeInfo(2).canLearn);
        Assert.False(player.GetTreeInfo(3).canLearn);
        Do("click TreeTipsWindow.OnClickLearn", "mTrNow/level: Lv.1");
        Assert.True(player.GetTreeInfo(3).canLearn);
        Assert.Equal(8, player.skillPoint);
        Do("click TreeTipsWindow.OnClickClose");
        Assert.Equal(5, player.deathGold);
        Do("click TreeWindow/mScroll/3/icon", "mLabCost: 3/8");
        Do("click TreeTipsWindow.OnClickLearn", "mTrNow/des: Losses on death or escape -50%");
        Assert.Equal((5, 2), (player.skillPoint, player.deathGold));
        Do("click TreeTipsWindow.OnClickClose");

        Do("click TreeWindow.OnClickReset", "Reset the talents for 100 gems?");
        Do("click ConfirmWindow.OnClickOk", "Not enough gems.");
        IapManager.GetInst().money = 100;
        Do("click TreeWindow.OnClickReset", "Reset the talents for 100 gems?");
        Do("click ConfirmWindow.OnClickOk", "mLabCount: 11");
        Assert.Equal((0, 0, 0), (player.GetTreeInfo(3).level, player.GetTreeInfo(1).level, IapManager.GetInst().money));
        Do("click TreeWindow.OnClickReset", "Reset the talents again for 1000 gems?");
    }
}
