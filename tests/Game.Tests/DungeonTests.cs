using System;
using System.Collections.Generic;
using System.IO;
using DraviLix;
using Xunit;

// The dungeon: floors moved through by rounds, fog, chests, buffs, traps, the next floor, the maps and the escape.
public class DungeonTests
{
    static Player player { get { return PlayerStage.Instance.player; } }
    static DungeonStage stage { get { return Stage.curstage as DungeonStage; } }

    // A new player taps the town's portal and lands on the first floor.
    public static void ToFloorOne()
    {
        TestGame.NewPlayer();
        Program.Tap(0, 11);
        TestGame.Until(() => stage != null);
        TestGame.InMap();
        TestGame.Until(Ready);
    }

    // The player's round waits for an order.
    public static bool Ready()
    {
        OneselfRound round = stage == null ? null : stage.GetCurRound<OneselfRound>();
        return round != null && round.thingNode.CompleteThing() && TileMapManager.player != null;
    }

    // One press of the pad (0 +y, 1 +x, 2 -y, 3 -x) on the player's round, run until it has done what it does.
    public static void Press(int button, Func<bool> done)
    {
        TestGame.Until(Ready);
        Program.Execute("click MainWindow/mTrWalkOp/btn" + button, TextWriter.Null);
        TestGame.Until(done);
    }

    static T At<T>(int x, int y, int layer) where T : SceneObj
    {
        return PlayerStage.Instance.GetSceneObj(x, y, layer) as T;
    }

    // Town, floor 1 by pad and taps, the rat, the chest and its item, a buff, the corridor the last kill opens, the
    // portal to floor 2 with its protect chest, the big map (refused in the dark) zoomed, and the escape that costs
    // gold and exp.
    [Fact]
    public void FromTownThroughTwoFloorsAndEscapeWithThePenalty()
    {
        ToFloorOne();
        bool click = GameSetting.moveClickOpen;
        GameSetting.moveClickOpen = true;
        try
        {
            Press(1, () => player.xPos == 2);
            Program.Tap(3, 7);
            TestGame.Until(() => player.xPos == 3 && Ready());
            Mob rat = At<Mob>(4, 7, 3);
            while (!rat.isDie) Press(1, Ready);
            TestGame.Until(() => At<Portal>(8, 9, 1) != null);

            Program.Tap(1, 9);
            TestGame.Until(() => player.xPos == 1 && player.yPos == 9 && Ready());
            int gold = PlayerInfo.instance.gold;
            Press(0, () => BagManager.GetInst().GetItemCount(40001) == 1);
            Assert.Equal(gold + 50, PlayerInfo.instance.gold);
            Press(3, () => player.HasBuff(1001));
            Assert.Contains("label mGridBuff/Buff(Clone)/count:", Program.Screen());

            Program.Tap(7, 9);
            TestGame.Until(() => player.xPos == 7 && Ready());
            Press(1, () => stage != null && stage.tileMapName == "scene2");
            TestGame.InMap();
            Assert.True(ScenePassManager.GetInst().HasPass("scene1"));
            TestGame.Until(() => At<Treasure>(0, 11, 3) != null && At<Portal>(0, 11, 1) == null);
        }
        finally { GameSetting.moveClickOpen = click; }

        PlayerInfo.instance.heiAnState = 1;
        Program.Execute("click MinMapWindow.OpenMaxMap", TextWriter.Null);
        TestGame.Until(() => Program.Screen().Contains("The map cannot be read in the dark."));
        Assert.DoesNotContain("[MaxMapWindow]", Program.Screen());
        PlayerInfo.instance.heiAnState = 0;
        Program.Execute("click MinMapWindow.OpenMaxMap", TextWriter.Null);
        TestGame.Until(() => MaxMapCamera.Instance.enabled);
        float full = MaxMapCamera.Instance.size;
        Program.Execute("click MaxMapWindow.OnClickBig", TextWriter.Null);
        Program.Execute("click MaxMapWindow.OnClickBig", TextWriter.Null);
        Assert.Equal(full / 3, MaxMapCamera.Instance.size, 3);
        Program.Execute("click MaxMapWindow.ClickClose", TextWriter.Null);
        Assert.DoesNotContain("[MaxMapWindow]", Program.Screen());

        int goldBefore = PlayerInfo.instance.gold, expBefore = PlayerInfo.instance.exp;
        Program.Execute("click MinMapWindow.OnClickEscape", TextWriter.Null);
        Assert.Contains("Escape to town? You lose 10 gold and 40 exp.", Program.Screen());
        Program.Execute("click ConfirmWindow.OnClickOk", TextWriter.Null);
        TestGame.Until(() => Stage.curstage is TownStage);
        TestGame.InMap();
        Assert.Equal((goldBefore - 10, expBefore - 40), (PlayerInfo.instance.gold, PlayerInfo.instance.exp));
        Assert.Contains("map start (Old Town), player at 1,11", Program.Screen());
    }

    // The Battle Tonic (level 30) is refused out of a fight (notice 146), and on floor 1 while the buff stone's
    // Strength, a buff of its kind, is on (143): nothing is drunk.
    [Fact]
    public void TheTonicIsRefusedOutOfAFightAndOverTheStonesStrength()
    {
        TestGame.NewPlayer();
        PlayerInfo.instance.exp += 449500;
        BagManager.GetInst().AddItem(64001, 1, false);
        BagTests.Do("click MainWindow.OpenBagWindow", "PlayerTab/mLabGold");
        BagTests.Do("click TotalWindow/Root/Tab/PlayerTab/mScrollViewBag/0 BagItemUI.OnClickItem", "mGoStBtn(Clone)/name: Use");
        BagTests.Do("click DetailWindow/mTrBottom/mGridOp/mGoStBtn(Clone)#1", "This can be used only in a fight.");
        BagTests.Do("click DetailWindow.OnClickClose");
        BagTests.Do("click TotalWindow.OnClickClose");
        Program.Tap(0, 11);
        TestGame.Until(() => stage != null);
        TestGame.InMap();
        Press(0, () => player.yPos == 8);
        Press(0, () => player.yPos == 9);
        Press(3, () => player.HasBuff(1001));
        TestGame.Until(Ready);
        BagTests.Do("click MainWindow.OnClickBuffItem", "label mLabName: Battle Tonic");
        BagTests.Do("click BuffItemWindow.OnClickUse", "A buff of this kind is already on you.");
        Assert.False(player.HasBuff(64001));
        Assert.Equal(1, BagManager.GetInst().GetItemCount(64001));
    }

    // River Town's portal leads through floors 3 and 4 (each left by its portal at 6,8) to Hill Fort; the scroll then
    // lists floors up to 4 and lands on floor 3's map, spent once.
    [Fact]
    public void FloorsThreeAndFourLeadToHillFortAndTheScrollLandsOnFloorThree()
    {
        TestGame.NewPlayerOn("town2", 2, 8);
        Program.Tap(5, 11);
        foreach ((string floor, string next) in new[] { ("scene3", "scene4"), ("scene4", "town4") })
        {
            TestGame.Until(() => stage != null && stage.tileMapName == floor);
            TestGame.InMap();
            for (int x = 2; x <= 5; x++) Press(1, () => player.xPos == x && Ready());
            Press(0, () => player.yPos == 8 && Ready());
            Press(1, () => PlayerStage.Instance.tileMapName == next);
        }
        TestGame.InMap();
        Assert.Equal(4, PlayerInfo.instance.highestFloor);

        ItemInfo scroll = BagManager.GetInst().AddItem(2100, 2);
        UIManager.Instance.OpenWindow<TransferWindow>().OpenTransfer(scroll);
        TestGame.Until(() => Program.Screen().Contains("label mScroll/4/mLabName: 4"));
        Program.Execute("click TransferWindow/mScroll/3 TransferItemUI.OnClickItem", TextWriter.Null);
        Program.Execute("click TransferWindow.OnClickTransfer", TextWriter.Null);
        TestGame.Until(() => stage != null && stage.tileMapName == "scene3");
        Assert.Equal(1, BagManager.GetInst().GetItemCount(2100));
    }

    // A path runs over floor the player can walk: round the chest, not onto the buff stone, not to tiles the last
    // kill has yet to open.
    [Fact]
    public void FindPathKeepsToWalkableTiles()
    {
        ToFloorOne();
        List<XyNode> path = PlayerStage.Instance.StartPath(player, 1, 11);
        Assert.Equal((1, 11), (path[path.Count - 1].x, path[path.Count - 1].y));
        Assert.DoesNotContain(path, n => n.x == 1 && n.y == 10);
        Assert.All(path.GetRange(1, path.Count - 1), n => Assert.True(PlayerStage.Instance.GetWalkable(n.x, n.y)));
        Assert.Null(PlayerStage.Instance.StartPath(player, 0, 9));
        Assert.Null(PlayerStage.Instance.StartPath(player, 7, 9));
    }

    // Each tile the player reaches opens the fog in a disc of radius 4.5 round it, and the open tiles are saved.
    [Fact]
    public void FogOpensFourAndAHalfTilesRoundThePlayerAndIsSaved()
    {
        ToFloorOne();
        Func<int, int, bool> open = (x, y) =>
        {
            PlayerStage.tileMapMng.SaveScene();
            return SceneDataManager.GetInst().GetSaveTileMap("scene1").openTile.Contains(GridMap.GetPoint(x, y));
        };
        Assert.True(open(5, 7) && open(4, 10) && open(1, 11));
        Assert.False(open(6, 7) || open(5, 10) || open(1, 12));
        Press(1, () => player.xPos == 2);
        Assert.True(open(6, 7) && open(5, 10));
        Assert.False(open(7, 7));
    }

    // A trap strikes whoever stands on it on every other round of the dungeon's side, for the floor's trap damage.
    [Fact]
    public void ATrapStrikesEveryOtherRound()
    {
        ToFloorOne();
        Press(0, () => player.yPos == 8);
        Press(0, () => player.yPos == 9);
        var hp = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            TestGame.Until(Ready);
            stage.ChangeRound(RoundType.OppositeRound);
            TestGame.Until(Ready);
            hp.Add(PlayerInfo.instance.hp);
        }
        Assert.Equal(new[] { 88, 88, 76 }, hp);
    }
}
