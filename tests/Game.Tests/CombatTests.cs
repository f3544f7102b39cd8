using System.Collections.Generic;
using System.IO;
using Xunit;

// Combat on a floor: the player's blows and the mobs' answers round by round, the damage rules, a kill's rewards,
// and death with its revive, its way back to town, and its end when no revives are left.
public class CombatTests
{
    static Player player { get { return PlayerStage.Instance.player; } }
    static DungeonStage stage { get { return Stage.curstage as DungeonStage; } }

    // The rat comes up and bites each round; the player's blows take its hp down in steps until it dies, and its
    // gold and exp come in (a level with them), the kill counts for the achievement and the corridor opens.
    [Fact]
    public void KillingTheRatRoundByRound()
    {
        DungeonTests.ToFloorOne();
        DungeonTests.Press(1, DungeonTests.Ready);
        DungeonTests.Press(1, DungeonTests.Ready);
        Assert.Contains("label hpText: 92/110", Program.Screen());
        Mob rat = PlayerStage.Instance.GetSceneObj(4, 7, 3) as Mob;
        var ratHp = new List<int>();
        while (!rat.isDie)
        {
            DungeonTests.Press(1, DungeonTests.Ready);
            ratHp.Add(rat.hp);
        }
        Assert.Equal(new[] { 17, 4, 0 }, ratHp);
        Assert.Equal((15, 50, 2), (PlayerInfo.instance.gold, PlayerInfo.instance.exp, PlayerInfo.instance.level));
        Assert.Equal(1, AchievementManager.GetInst().GetAchievementInfoList().Find(a => a.configID == 3001).progress);
        Assert.Contains("label level: 2", Program.Screen());
        TestGame.Until(() => Program.Screen().Contains("Gold +15") && Program.Screen().Contains("Exp +150"));
        TestGame.Until(() => PlayerStage.Instance.GetSceneObj(6, 9, 1) != null);
    }

    // Attack less defence, never under 1; a critical hit adds the attacker's critical damage; a blow at a mob whose
    // dodge outruns the attacker's hit misses.
    [Fact]
    public void DamageMissCriticalAndDefence()
    {
        DungeonTests.ToFloorOne();
        Mob rat = PlayerStage.Instance.GetSceneObj(4, 8, 3) as Mob;
        PlayerStage.tileMapMng.CreateMob(3, 10, "Mob01", 2);
        Mob golem = PlayerStage.Instance.GetSceneObj(3, 10, 3) as Mob;
        foreach (Actor a in new Actor[] { player, rat, golem })
        {
            a.tallyBook.SetActor(a);
            a.tallyBook.ResetActorData();
        }
        Assert.Equal(13, Utils.DamageCalculate(player, rat, false, 1).physicalDamage);
        Assert.Equal(1, Utils.DamageCalculate(player, golem, false, 1).physicalDamage);
        Assert.Equal(60, Utils.DamageCalculate(golem, player, false, 1).physicalDamage);
        Assert.Equal(90, Utils.DamageCalculate(golem, player, true, 1).physicalDamage);

        player.PerformAttackImpact(golem);
        player.PerformAttackImpact(rat);
        Assert.Equal((900, 17), (golem.tallyBook.curHp, rat.tallyBook.curHp));
    }

    // Bats out of a crock bite 1% of max hp but never the last point: at 2 hp of 300 a bite leaves 1, and a bite at 1
    // leaves 1 (no crock is in the data, so the bite is called as the crock's opening calls it).
    [Fact]
    public void ABatBiteNeverTakesTheLastHp()
    {
        DungeonTests.ToFloorOne();
        PlayerInfo.instance.AdditionalProperty(70030, 20);
        PlayerInfo.instance.hp = 2;
        player.HurtByBat();
        Assert.Equal((1, 300), (player.hp, player.maxHp));
        player.HurtByBat();
        Assert.Equal(1, player.hp);
    }

    // Dead, the player is offered a revive: refused without a Revive Stone (the shop opens, and closing it asks
    // again), granted with one; declined, it costs gold and exp and wakes the player in town; with no revives
    // left the only way is back to town.
    [Fact]
    public void DeathReviveOrBackToTown()
    {
        DungeonTests.ToFloorOne();
        PlayerInfo.instance.hp = 8;
        DungeonTests.Press(1, () => player.xPos == 2);
        DungeonTests.Press(1, () => player.isDie);
        TestGame.Until(() => Program.Screen().Contains("[ConfirmWindow]"));
        Assert.Contains("go back to town losing 5 gold and 20 exp? Revives left: 2", Program.Screen());

        Program.Execute("click ConfirmWindow.OnClickOk", TextWriter.Null);
        string screen = Program.Screen();
        Assert.Contains("[ShopWindow]", screen);
        TestGame.Until(() => Program.Screen().Contains("You have no Revive Stone."));
        Assert.True(player.isDie);
        Program.Execute("click ShopWindow.OnClickClose", TextWriter.Null);
        Assert.Contains("[ConfirmWindow]", Program.Screen());

        BagManager.GetInst().AddItem(10);
        Program.Execute("click ConfirmWindow.OnClickOk", TextWriter.Null);
        Assert.Equal((110, 1, 0), (PlayerInfo.instance.hp, (int)PlayerInfo.instance.nowRevivedCount, BagManager.GetInst().GetItemCount(10)));
        TestGame.Until(DungeonTests.Ready);

        PlayerInfo.instance.gold = 100;
        PlayerInfo.instance.exp = 50;
        PlayerInfo.instance.hp = 0;
        stage.ChangeRound(RoundType.OppositeRound);
        Assert.Contains("Revives left: 1", Program.Screen());
        Program.Execute("click ConfirmWindow.OnClickCancel", TextWriter.Null);
        Assert.Contains("[DialogWindow]", Program.Screen());
        Program.Execute("click DialogWindow.OnClickCloseDialog", TextWriter.Null);
        TestGame.Until(() => Stage.curstage is TownStage);
        TestGame.InMap();
        Assert.Equal((95, 30, 110), (PlayerInfo.instance.gold, PlayerInfo.instance.exp, PlayerInfo.instance.hp));

        Program.Tap(0, 11);
        TestGame.Until(() => stage != null);
        TestGame.InMap();
        TestGame.Until(DungeonTests.Ready);
        PlayerInfo.instance.nowRevivedCount = PlayerInfo.instance.maxRevivedCount;
        PlayerInfo.instance.hp = 0;
        stage.ChangeRound(RoundType.OppositeRound);
        Assert.Contains("No revives are left. You are carried back to town.", Program.Screen());
        Program.Execute("click ConfirmWindow.OnClickOk", TextWriter.Null);
        Program.Execute("click DialogWindow.OnClickCloseDialog", TextWriter.Null);
        TestGame.Until(() => Stage.curstage is TownStage);
    }
}
