using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The map scene that the start builds, and the player's touches and comings and goings that its commands stand for.
public class MapTests
{
    static Player player { get { return PlayerStage.Instance.player; } }

    // A touch on a tile goes through the follow camera, the Background collider and the town's own listener.
    [Fact]
    public void ATapOnATileWalksThePlayerThere()
    {
        TestGame.NewPlayer();
        Assert.Equal("tapped 3,11", Program.Tap(3, 11));
        TestGame.Until(() => player.xPos == 3 && player.yPos == 11);
    }

    // In a dungeon a tap (with taps to move switched on) goes through the dungeon's listener as a move for the round.
    [Fact]
    public void ATapInADungeonMovesThePlayerByTheRound()
    {
        TestGame.NewPlayer();
        Program.Tap(0, 11);
        TestGame.Until(() => Stage.curstage is DungeonStage);
        TestGame.InMap();
        bool open = GameSetting.moveClickOpen;
        GameSetting.moveClickOpen = true;
        try
        {
            Program.Tap(2, 7);
            TestGame.Until(() => player.xPos == 2 && player.yPos == 7);
        }
        finally { GameSetting.moveClickOpen = open; }
    }

    // An actor's move ends when its clip has run, and the callback of its end runs.
    [Fact]
    public void AnAttackClipEndsAndCallsBack()
    {
        TestGame.NewPlayer();
        bool done = false;
        player.PlayAnimation(MoveDirection.Forward, "attack01", 1f, null, () => done = true);
        TestGame.Until(() => done, 2);
    }

    // Leaving the app saves where the player stands, so that a start after the app is killed lands there; leaving the
    // game (quit) does the same.
    [Fact]
    public void PauseAndQuitSaveAndTheNextStartLandsOnTheSavedTile()
    {
        TestGame.NewPlayer();
        Program.Execute("click MainWindow/mTrWalkOp/btn1", TextWriter.Null);
        TestGame.Until(() => player.xPos == 3 && player.yPos == 8);
        Program.Execute("pause", TextWriter.Null);
        Restart();
        Assert.Contains("map start (Old Town), player at 3,8", Program.Screen());

        Program.Execute("click MainWindow/mTrWalkOp/btn0", TextWriter.Null);
        TestGame.Until(() => player.yPos == 9);
        Program.Quit();
        Restart();
        Assert.Contains("map start (Old Town), player at 3,9", Program.Screen());
    }

    static void Restart()
    {
        TestGame.ClearScene();
        Program.CreateScene();
        TestGame.Until(() => Program.Screen().Contains("[LoginWindow]"));
        Program.Execute("click LoginWindow.OnClickStart", TextWriter.Null);
        TestGame.InMap();
    }

    // A closed window keeps its object but is not on the screen.
    [Fact]
    public void AClosedWindowIsNotListed()
    {
        TestGame.NewPlayer();
        Assert.Contains("[QuickBarWindow]", Program.Screen());
        UIManager.Instance.CloseWindow<QuickBarWindow>();
        Assert.DoesNotContain("[QuickBarWindow]", Program.Screen());
    }
}
