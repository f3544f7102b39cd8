using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The side dungeons: a challenge level, the climbing tower and its exchange, the secret area, its bonus levels and
// its wheel.
public class SideDungeonTests
{
    static Player player { get { return PlayerStage.Instance.player; } }

    static void Run(string command) { Program.Execute(command, TextWriter.Null); }

    static void See(string text) { TestGame.Until(() => Program.Screen().Contains(text)); }

    static T At<T>(int x, int y) where T : SceneObj { return PlayerStage.Instance.GetSceneObj(x, y, 3) as T; }

    // The pad's presses toward the mob until it dies (0 +y, 1 +x, 2 -y, 3 -x).
    static void Strike(Mob mob)
    {
        while (!mob.isDie)
        {
            int dx = mob.xPos - player.xPos, dy = mob.yPos - player.yPos;
            DungeonTests.Press(System.Math.Abs(dx) >= System.Math.Abs(dy) ? (dx > 0 ? 1 : 3) : (dy > 0 ? 0 : 2), () => mob.isDie || DungeonTests.Ready());
        }
    }

    static void Walk(params int[] buttons)
    {
        foreach (int b in buttons) DungeonTests.Press(b, DungeonTests.Ready);
    }

    // A mob of that kind on the map struck along the path to it till it dies, the hp kept up as potions would.
    static void Kill(int kind)
    {
        Mob mob = null;
        PlayerStage.Instance.GetSceneObjs(SceneObjType.Mob, o => { if (((Mob)o).configID == kind) mob = (Mob)o; });
        while (!mob.isDie)
        {
            PlayerInfo.instance.hp = PlayerInfo.instance.maxHp;
            XyNode next = PlayerStage.Instance.StartPath(player, mob)[1];
            int dx = next.x - player.xPos, dy = next.y - player.yPos;
            DungeonTests.Press(dx != 0 ? (dx > 0 ? 1 : 3) : (dy > 0 ? 0 : 2), () => mob.isDie || DungeonTests.Ready());
        }
    }

    static void Enter(string map, int x, int y)
    {
        PlayerStage.ChangeStage(map, new StageParam(x, y));
        TestGame.Until(() => PlayerStage.Instance.tileMapName == map);
        TestGame.InMap();
        TestGame.Until(DungeonTests.Ready);
    }

    // The handbook as the maps fill it: floor 1's rat, the training ground's sparring rat (auto-combat strikes the
    // nearest), the trial's rat (floor 2 passed), the secret area's shade and wraith; back in River Town.
    static void FiveEntries()
    {
        Enter("scene1", 1, 7);
        Kill(1);
        Enter("train1", 1, 7);
        Run("click MainWindow.OnClickAotoCombat");
        TestGame.Until(() =>
        {
            PlayerInfo.instance.hp = PlayerInfo.instance.maxHp;
            return HandbookManager.GetInst().HasOpenHandBook(7);
        }, 30);
        Run("click MainWindow.OnClickAotoCombat");
        IntoRatTrial();
        Kill(10);
        Run("click ChallengeResultWindow.OnClickAward");
        EnterTown();
        TestGame.ChoiceDone(70);
        Run("click FamWindow.OnClickGo");
        TestGame.Until(() => Stage.curstage is SecretAreaStage);
        TestGame.InMap();
        Kill(12);
        Kill(13);
        Run("click FamHeadWindow.OnClickEscape");
        Run("click ConfirmWindow.OnClickOk");
        Run("click FamSettlementWindow.OnClickClose");
        EnterTown();
        Assert.Equal(new[] { 1, 3, 5, 6, 7 }, HandbookManager.GetInst().GetHandbookInfoList().ConvertAll(h => h.configID));
    }

    // The sixth entry, 23: the Golem Warden of the Golem Hall (behind the training ground); back in River Town.
    static void Warden()
    {
        Enter("boss1", 1, 7);
        Run("click VoiceoverWindow.OnClickSkip");
        Kill(4502);
        Assert.True(HandbookManager.GetInst().HasOpenHandBook(23));
        PlayerStage.ChangeStage("town2", new StageParam(2, 8));
        EnterTown();
    }

    static void EnterTown()
    {
        TestGame.Until(() => Stage.curstage is TownStage);
        TestGame.InMap();
    }

    // Floor 2 passed, River Town's challenges open and the Rat Trial is entered.
    static void IntoRatTrial()
    {
        Enter("scene2", 1, 10);
        PlayerStage.ChangeStage("town2", new StageParam(2, 8) { isPass = true });
        EnterTown();
        Run("click MinMapWindow.OnClickChallenge");
        See("label mScroll/0/mLabName: Rat Trial");
        Run("click ChallengeWindow/mScroll/0 ChallengeLevelItemUI.OnClickChallenge");
        TestGame.Until(() => Stage.curstage is ChallengeStage);
        TestGame.InMap();
    }

    // Passing floor 2 opens challenge level 1 and River Town opens the challenges; refused while busy, the level is
    // fought at full hp toward its goal and, won, pays its points, bonus and reward once, back in town.
    [Fact]
    public void AChallengeLevelOpensOnPassingFloorTwoIsWonAndPaysOnce()
    {
        TestGame.NewPlayer();
        Assert.False(FunctionManager.GetInst().IsOpenFun(FuncType.challenge));
        PlayerStage.ChangeStage("scene2", new StageParam(1, 10));
        TestGame.Until(() => PlayerStage.Instance.tileMapName == "scene2");
        TestGame.InMap();
        PlayerStage.ChangeStage("town2", new StageParam(2, 8) { isPass = true });
        TestGame.Until(() => PlayerStage.Instance.tileMapName == "town2");
        TestGame.InMap();
        Assert.True(FunctionManager.GetInst().IsOpenFun(FuncType.challenge));
        Run("click MinMapWindow.OnClickChallenge");
        See("label mScroll/0/mLabName: Rat Trial");

        player.lockThing = true;
        Run("click ChallengeWindow/mScroll/0 ChallengeLevelItemUI.OnClickChallenge");
        See("You are busy right now.");
        player.lockThing = false;
        PlayerInfo.instance.hp = 50;
        Run("click ChallengeWindow/mScroll/0 ChallengeLevelItemUI.OnClickChallenge");
        TestGame.Until(() => Stage.curstage is ChallengeStage);
        TestGame.InMap();
        See("label conditionText: Rounds: 0/8");
        Assert.Equal(PlayerInfo.instance.maxHp, PlayerInfo.instance.hp);

        int gold = PlayerInfo.instance.gold, maxHp = PlayerInfo.instance.maxHp;
        Strike(At<Mob>(3, 7));
        See("[ChallengeResultWindow]");
        Assert.Equal(gold, (int)PlayerInfo.instance.gold);
        Run("click ChallengeResultWindow.OnClickAward");
        EnterTown();
        Assert.Equal((1, gold + 100, maxHp + 20, 50, 2), ((int)ChallengeLevelManger.GetInst().challengePoint, (int)PlayerInfo.instance.gold,
            PlayerInfo.instance.maxHp, PlayerInfo.instance.hp, BagManager.GetInst().GetItemCount(17)));
        ChallengeLevelManger.GetInst().PassChallengeLevel(1);
        Assert.Equal((1, gold + 100), ((int)ChallengeLevelManger.GetInst().challengePoint, (int)PlayerInfo.instance.gold));
    }

    // A trial failed on its rounds stays failed: the rat is struck below half, then kept away from till the eighth round
    // fails the trial, and killed by the one press still taken after; no win shows, nothing is paid, it is not passed.
    [Fact]
    public void AChallengeFailedOnItsRoundsStaysFailedWhenTheRatDiesAfter()
    {
        TestGame.NewPlayer();
        IntoRatTrial();
        Mob rat = At<Mob>(3, 7);
        while (rat.actorInfo.hp * 2 > rat.actorInfo.maxHp) Walk(1);
        int[] dx = { 0, 1, 0, -1 }, dy = { 1, 0, -1, 0 };
        for (int i = 0; i < 8 && !Program.Screen().Contains("[ChallengeFailWindow]"); i++)
            Walk(Enumerable.Range(0, 4).Where(b => At<SceneObj>(player.xPos + dx[b], player.yPos + dy[b]) == null
                && PlayerStage.Instance.GetSceneObj(player.xPos + dx[b], player.yPos + dy[b], 1) != null)
                .OrderBy(b => -System.Math.Abs(rat.xPos - player.xPos - dx[b]) - System.Math.Abs(rat.yPos - player.yPos - dy[b])).First());
        See("label conditionText: Rounds: 8/8");
        int gold = PlayerInfo.instance.gold;
        Strike(rat);
        Program.RunFor(1);
        ChallengeLevelInfo trial = ChallengeLevelManger.GetInst().GetChallengeLevelInfo(1);
        Assert.Equal((ChallengeState.Fail, ChallengeState.Fail), (trial.curChallengeResult, trial.hasPass));
        Assert.DoesNotContain("[ChallengeResultWindow]", Program.Screen());
        Run("click ChallengeFailWindow.OnClickClose");
        EnterTown();
        Assert.Equal((0, gold), ((int)ChallengeLevelManger.GetInst().challengePoint, (int)PlayerInfo.instance.gold));
    }

    // The tower lets in a handbook filled on the maps. Floor 1 of the tower: the bat's points (and its entry), the
    // portal up to floor 2, where the floors' cap turns the portal into the way out; the settlement raises the best
    // floor, and the points buy from the exchange until they run short.
    [Fact]
    public void TheTowerIsClimbedSettledAndItsPointsExchanged()
    {
        TestGame.NewPlayer();
        FiveEntries();
        Warden();
        PlayerInfo.instance.highestFloor = 3;
        PlayerInfo.instance.gold = 5;
        Run("click MinMapWindow.OnClickTower");
        See("label mLabCost: 5");
        Run("click TowerWindow.OnClickChanllge");
        TestGame.Until(() => Stage.curstage is ClimbingTowerStage);
        TestGame.InMap();
        TestGame.Until(DungeonTests.Ready);
        Assert.Equal(0, (int)PlayerInfo.instance.gold);
        See("label mLabFloor: 1");

        Strike(At<Mob>(3, 7));
        See("label mLabPoint: 60");
        See("label mLabHandbookName: Tower Bat");
        Run("click MobShowWindow.OnClickClose");
        Walk(1, 0, 0);
        DungeonTests.Press(1, () => PlayerInfo.instance.towerLevel == 2 && DungeonTests.Ready());
        TestGame.InMap();
        Assert.Equal(2, At<Mob>(3, 7).level);
        Walk(0, 0, 1, 1);
        DungeonTests.Press(1, () => Program.Screen().Contains("You cannot climb higher yet. Leave the tower?"));
        Run("click ConfirmWindow.OnClickOk");
        See("label mTrData/floor/add/num: 2");
        Run("click TowerSettlementWindow.OnClickClose");
        EnterTown();
        Assert.Equal((2, 1, 60), (PlayerInfo.instance.towerMaxLevel, PlayerInfo.instance.towerLevel, PlayerInfo.instance.towerPoint));

        Run("click MinMapWindow.OnClickTower");
        See("label mLabTower: 2");
        Run("click TowerWindow.OnClickExchange");
        See("label mLabCost: 50");
        See("label mLabType: Basic Potion");
        Run("click TowerExchangeWindow.OnClickExchange");
        Run("click TowerExchangeWindow.OnClickExchange");
        See("Not enough tower points.");
        Assert.Equal((10, 1), (PlayerInfo.instance.towerPoint, BagManager.GetInst().GetItemCount(101)));
    }

    // Going in costs 5 gold for each floor above the best (refused with five handbook entries and none of them 23,
    // while busy, or short of gold, with nothing taken) and starts ten floors below the best; escaping below the best
    // leaves it standing.
    [Fact]
    public void TheTowerCostsFiveGoldAFloorAboveTheBest()
    {
        TestGame.NewPlayer();
        FiveEntries();
        PlayerInfo.instance.highestFloor = 3;
        PlayerInfo.instance.towerMaxLevel = 4;
        Run("click MinMapWindow.OnClickTower");
        See("label mLabCost: 25");
        Run("click TowerWindow.OnClickChanllge");
        See("more than five entries, entry 23 among them.");
        Warden();
        PlayerInfo.instance.gold = 24;
        Run("click MinMapWindow.OnClickTower");
        player.lockThing = true;
        Run("click TowerWindow.OnClickChanllge");
        See("You are busy right now.");
        player.lockThing = false;
        Run("click TowerWindow.OnClickChanllge");
        See("Not enough gold.");
        Assert.Equal(24, (int)PlayerInfo.instance.gold);

        PlayerInfo.instance.gold = 25;
        Run("click TowerWindow.OnClickChanllge");
        TestGame.Until(() => Stage.curstage is ClimbingTowerStage);
        TestGame.InMap();
        Assert.Equal((0, 1), ((int)PlayerInfo.instance.gold, PlayerInfo.instance.towerLevel));
        Run("click TowerHeadWindow.OnClickEscape");
        Run("click ConfirmWindow.OnClickOk");
        See("label mTrData/floor/add/num: 3");
        Run("click TowerSettlementWindow.OnClickClose");
        EnterTown();
        Assert.Equal(4, PlayerInfo.instance.towerMaxLevel);
    }

    // The mijing choice opens the secret area: refused without a stone, entered for one; kills score points, the
    // escape settles the run and raises the best; with over 100 points the stone's prayer spins the wheel for a stone
    // and gives the item it lands on.
    [Fact]
    public void TheSecretAreaTakesAStoneScoresSettlesAndTheWheelPays()
    {
        TestGame.NewPlayer();
        DialogChoiceInfo.NewDialogChoiceInfo(70, null).OnDoneEvent();
        See("label mLabMiJingStone: 1/0");
        Run("click FamWindow.OnClickGo");
        See("You have no Secret Stone.");
        BagManager.GetInst().AddItem(17, 2, false);
        Run("click FamWindow.OnClickGo");
        TestGame.Until(() => Stage.curstage is SecretAreaStage);
        TestGame.InMap();
        TestGame.Until(DungeonTests.Ready);
        Assert.Equal(1, BagManager.GetInst().GetItemCount(17));

        Strike(At<Mob>(3, 7));
        See("label mLabPoint: 60");
        Mob shade = null;
        PlayerStage.Instance.GetSceneObjs(SceneObjType.Mob, o => shade = o as Mob);
        Strike(shade);
        Run("click FamHeadWindow.OnClickEscape");
        Run("click ConfirmWindow.OnClickOk");
        See("label mTrData/point/add/num: 120");
        Run("click FamSettlementWindow.OnClickClose");
        EnterTown();
        Assert.Equal((120, 120, 0), (FamManager.GetInst().point, FamManager.GetInst().maxHightPoint, FamManager.GetInst().nowPoint));

        int[] wheel = { 101, 201, 20, 2100, 10, 202 };
        var before = System.Array.ConvertAll(wheel, id => BagManager.GetInst().GetItemCount(id));
        Run("click MainWindow.OpenBagWindow");
        See("PlayerTab/mLabGold");
        Run("click TotalWindow/Root/Tab/PlayerTab/mScrollViewBag/0 BagItemUI.OnClickItem");
        See("mGoStBtn(Clone)/name: Pray");
        Run("click DetailWindow/mTrBottom/mGridOp/mGoStBtn(Clone)#1");
        See("label mLabCount: 1/1");
        Run("click FamTurntableWindow.OnClickLuck");
        Assert.Equal(0, BagManager.GetInst().GetItemCount(17));
        TestGame.Until(() => !System.Linq.Enumerable.SequenceEqual(before, System.Array.ConvertAll(wheel, id => BagManager.GetInst().GetItemCount(id))));
    }

    // A bonus level costs its row's points and adds its rate; short of points the confirm is refused; the last level
    // hides the add; the bonus counts only in the secret area, and the end of a run clears it.
    [Fact]
    public void FamBonusLevelsCostTheirPointsAndEndWithTheRun()
    {
        TestGame.NewPlayer();
        int maxHp = PlayerInfo.instance.maxHp;
        FamManager.GetInst().point = 100;
        DialogChoiceInfo.NewDialogChoiceInfo(70, null).OnDoneEvent();
        See("label mLabPoint: 100/500");
        Run("click FamWindow/mBuffGrid/PropertyRateAdd(Clone)/add");
        See("Spend 50 points for Health +10?");
        Run("click ConfirmWindow.OnClickOk");
        Run("click FamWindow/mBuffGrid/PropertyRateAdd(Clone)/add");
        See("Spend 80 points for Health +15?");
        Run("click ConfirmWindow.OnClickOk");
        See("Not enough secret-area points.");
        FamManager.GetInst().point = 130;
        Run("click FamWindow/mBuffGrid/PropertyRateAdd(Clone)/add");
        Run("click ConfirmWindow.OnClickOk");
        FamBuffNode hp = FamManager.GetInst().famBuffList[0];
        Assert.Equal((2, true, 50, 25), (hp.count, hp.isMaxCount, FamManager.GetInst().point, FamManager.GetInst().buffAttributeSet.GetAttributeValue(PropertyType.MaxHp)));
        See("label mBuffGrid/PropertyRateAdd(Clone)/value: +25");
        Assert.False(UIManager.Instance.FindWindow<FamWindow>().transform.Find("mBuffGrid").GetChild(0).Find("add").gameObject.activeSelf);
        Assert.Equal(maxHp, PlayerInfo.instance.maxHp);

        FamManager.GetInst().OnEndSettlement();
        Assert.Equal((0, 0), (hp.count, FamManager.GetInst().buffAttributeSet.GetAttributeValue(PropertyType.MaxHp)));
    }
}
