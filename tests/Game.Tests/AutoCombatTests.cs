using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Auto-combat on the training ground, the target lock elsewhere, and the screens the game opens by itself in combat.
public class AutoCombatTests
{
    static Player player { get { return PlayerStage.Instance.player; } }

    static void Run(string command) { Program.Execute(command, TextWriter.Null); }

    static void TapTo(int x, int y)
    {
        Program.Tap(x, y);
        TestGame.Until(() => player.xPos == x && player.yPos == y && !player.isMoving);
    }

    // A new player taps through Old Town and Market Street to the training ground (taps to move switched on).
    static void ToTrainingGround()
    {
        TestGame.NewPlayer();
        GameSetting.moveClickOpen = true;
        Program.Tap(5, 6);
        TestGame.Until(() => PlayerStage.Instance.tileMapName == "market");
        TestGame.InMap();
        TestGame.Until(() => player.xPos == 1 && !player.isMoving);
        TapTo(4, 7);
        TapTo(6, 6);
        Program.Tap(7, 6);
        TestGame.Until(() => PlayerStage.Instance.tileMapName == "train1");
        TestGame.InMap();
        TestGame.Until(DungeonTests.Ready);
        Run("click TipsWindow.OnClickClose");
    }

    static int LiveMobs()
    {
        int count = 0;
        PlayerStage.Instance.GetSceneObjs(SceneObjType.Mob, o => { if (!((Mob)o).isDie) count++; });
        return count;
    }

    // Switched on (its tip the first time), auto-combat goes for the nearest rat and strikes it round after round
    // with no touch till it falls, then the others; with none in reach a charge and the train gold are spent and
    // at least two rats stand again.
    [Fact]
    public void AutoCombatFightsTheTrainingGroundWithNoTouch()
    {
        ToTrainingGround();
        Run("click MainWindow.OnClickAotoCombat");
        string screen = Program.Screen();
        Assert.Contains("label mLabTitle: Auto-combat", screen);
        Assert.Contains("label mTrAotoCombat/mLabAotoName: Auto: on", screen);
        Run("click TipsWindow.OnClickClose");

        Mob rat = PlayerStage.Instance.GetSceneObj(4, 8, 3) as Mob;
        var hp = new List<int> { rat.hp };
        TestGame.Until(() =>
        {
            if (rat.hp != hp[hp.Count - 1]) hp.Add(rat.hp);
            return rat.isDie;
        });
        // Two blows or more, each taking the rat lower (a rat killed first may have raised the level and the blow).
        Assert.True(hp.Count >= 3 && hp[0] == 30 && hp[hp.Count - 1] == 0 && hp.Zip(hp.Skip(1), (a, b) => a > b).All(d => d),
            string.Join(",", hp));
        TestGame.Until(() => PlayerInfo.instance.aoCombatCount == 29, 30);
        Assert.True(LiveMobs() >= 2);
        TestGame.Until(() => Program.Screen().Contains("Gold -1"));
    }

    // Off a training ground the button locks the target (hidden below floor 4), on one it switches auto-combat; each
    // tip shows only the first time. Auto-combat on, the pad is refused; locked, one blow at the rat is enough and the
    // rounds go on striking it till it falls.
    [Fact]
    public void TheButtonSwitchesAutoCombatInTrainingAndTheLockElsewhereEachTipOnce()
    {
        ToTrainingGround();
        Run("click MainWindow.OnClickAotoCombat");
        Run("click TipsWindow.OnClickClose");
        Run("click MainWindow.OnClickAotoCombat");
        Run("click MainWindow.OnClickAotoCombat");
        Assert.DoesNotContain("[TipsWindow]", Program.Screen());
        Assert.True(PlayerInfo.instance.isAotoCombat && !PlayerInfo.instance.isFixTarget);
        Run("click MainWindow/mTrWalkOp/btn1");
        TestGame.Until(() => Program.Screen().Contains("Auto-combat is on: switch it off to move."));
        Run("click MainWindow.OnClickAotoCombat");

        PlayerStage.ChangeStage("scene1", new StageParam(1, 7));
        TestGame.Until(() => PlayerStage.Instance.tileMapName == "scene1");
        TestGame.InMap();
        TestGame.Until(DungeonTests.Ready);
        Run("click TipsWindow.OnClickClose");
        Assert.StartsWith("refused", Program.Click("MainWindow.OnClickAotoCombat", null));
        PlayerInfo.instance.highestFloor = 4;
        PlayerStage.ChangeStage("scene1", new StageParam(1, 7));
        TestGame.Until(() => Program.Screen().Contains("mTrAotoCombat/btn -> OnClickAotoCombat") && DungeonTests.Ready());
        Run("click MainWindow.OnClickAotoCombat");
        Assert.Contains("label mLabTitle: Target lock", Program.Screen());
        Run("click TipsWindow.OnClickClose");
        Run("click MainWindow.OnClickAotoCombat");
        Run("click MainWindow.OnClickAotoCombat");
        Assert.DoesNotContain("[TipsWindow]", Program.Screen());
        Assert.True(PlayerInfo.instance.isFixTarget && !PlayerInfo.instance.isAotoCombat);

        Mob rat = PlayerStage.Instance.GetSceneObj(4, 8, 3) as Mob;
        DungeonTests.Press(1, () => player.xPos == 2);
        DungeonTests.Press(1, () => player.xPos == 3);
        DungeonTests.Press(1, () => rat.hp < 30);
        TestGame.Until(() => rat.isDie);
    }

    // HpLowWindow at 40% hp or less (44 of 110), closing itself above; MobShowWindow for each new handbook entry in
    // turn, none for one already kept; BuffWindow from a buff's icon; on the boss floor the voiceover of its first
    // entry, then BossPromptWindow, which closes itself.
    [Fact]
    public void TheScreensCombatOpensByItself()
    {
        ToTrainingGround();
        PlayerInfo.instance.hp = 45;
        Assert.DoesNotContain("[HpLowWindow]", Program.Screen());
        PlayerInfo.instance.hp = 44;
        Assert.Contains("[HpLowWindow]", Program.Screen());
        PlayerInfo.instance.hp = 60;
        Assert.DoesNotContain("[HpLowWindow]", Program.Screen());

        HandbookManager.GetInst().AddHandbook(1);
        HandbookManager.GetInst().AddHandbook(2);
        Assert.False(HandbookManager.GetInst().AddHandbook(1));
        Assert.Contains("label mLabHandbookName: Cave Rat", Program.Screen());
        Run("click MobShowWindow.OnClickClose");
        TestGame.Until(() => Program.Screen().Contains("label mLabHandbookName: Stone Golem")
            && UnityEngine.Object.FindObjectsOfType<MobShowWindow>()[0].openState == GuiOpenState.Opened);
        Run("click MobShowWindow.OnClickClose");
        TestGame.Until(() => !Program.Screen().Contains("[MobShowWindow]"));

        player.AddBuff(player, 1001);
        Run("click MainWindow/mGridBuff/Buff(Clone) UIBuff.OnClickBuff");
        TestGame.Until(() => Program.Screen().Contains("label mScroll/0/mLabDes: Your blows hit harder for a few rounds."));
        Run("click BuffWindow.OnClickClose");

        Assert.DoesNotContain("[BossPromptWindow]", Program.Screen());
        Run("click MainWindow/mTrWalkOp/btn2");
        TestGame.Until(() => Program.Screen().Contains("A golem guards this hall: keep out of its reach."));
        Assert.DoesNotContain("[BossPromptWindow]", Program.Screen());
        Run("click VoiceoverWindow.OnClickSkip");
        TestGame.Until(() => Program.Screen().Contains("[BossPromptWindow]"));
        TestGame.Until(() => !Program.Screen().Contains("[BossPromptWindow]"));
    }
}
