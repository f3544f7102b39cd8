using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The Games Parlour's mini-games: the nine puzzle, the cards, the stones and the tune, each played to its end through
// its window's buttons.
public class MiniGameTests
{
    static void Do(string command, string shown = null) { BagTests.Do(command, shown); }

    // The cells to press, fewest first, that slide the board (cell i's number, 9 for the blank) back to 1..9.
    static List<int> Slides(string board)
    {
        var from = new Dictionary<string, (string, int)> { [board] = (null, -1) };
        var queue = new Queue<string>(new[] { board });
        while (!from.ContainsKey("123456789"))
        {
            string b = queue.Dequeue();
            int blank = b.IndexOf('9');
            foreach (int cell in new[] { blank - 3, blank + 3, blank % 3 > 0 ? blank - 1 : -1, blank % 3 < 2 ? blank + 1 : -1 })
            {
                if (cell < 0 || cell > 8) continue;
                char[] next = b.ToCharArray();
                next[blank] = b[cell];
                next[cell] = '9';
                if (!from.ContainsKey(new string(next))) { from[new string(next)] = (b, cell); queue.Enqueue(new string(next)); }
            }
        }
        var path = new List<int>();
        for (string s = "123456789"; from[s].Item1 != null; s = from[s].Item1) path.Insert(0, from[s].Item2);
        return path;
    }

    // From Old Town's portal a step and a bump to the Puzzler: the free game opens, help is refused without 10000 gold,
    // and the shuffled board slid back into order wins, with the win line's 60 gold.
    [Fact]
    public void ThePuzzlersBoardSlidBackIntoOrderWinsThePrize()
    {
        TestGame.NewPlayer();
        Program.Tap(4, 11);
        TestGame.Until(() => PlayerStage.Instance.player.xPos == 4 && !PlayerStage.Instance.player.isMoving);
        Program.Tap(5, 11);
        TestGame.Until(() => Program.Screen().Contains("map arcade (Games Parlour), player at 1,7"));
        TestGame.Frames(5);
        Do("click MainWindow/mTrWalkOp/btn1");
        TestGame.Until(() => PlayerStage.Instance.player.xPos == 2 && !PlayerStage.Instance.player.isMoving);
        Do("click MainWindow/mTrWalkOp/btn1");
        TestGame.Until(() => Program.Screen().Contains("label top/name: Puzzler"));
        Do("click DialogWindow/choices/DialogChoiceItemUI(Clone) DialogChoiceItemUI.OnClickChoice", "[NineWindow]");

        Random.InitState(31);
        Do("click NineWindow.OnClickStart");
        Do("click NineWindow.OnClickHelp", "10000 gold");
        Do("click ConfirmWindow.OnClickOk", "Not enough gold.");
        Transform grid = UIManager.Instance.FindWindow<NineWindow>().transform.Find("gird");
        string board = string.Concat(Enumerable.Range(0, 9).Select(i => grid.Find(i.ToString()).GetComponent<UILabel>().text)
            .Select(t => t == "" ? "9" : t));
        List<int> slides = Slides(board);
        foreach (int cell in slides) Do("click NineWindow/gird/" + cell);
        TestGame.Until(() => Program.Screen().Contains("Solved in " + slides.Count + " moves!"));
        Do("click ConfirmWindow.OnClickOk", "Every number in its place.");
        Do("click DialogWindow.OnClickCloseDialog");
        Assert.Equal(60, (int)PlayerInfo.instance.gold);
    }

    // The Card Sharp's game takes 20 gold and deals four pairs for twelve flips; every pair found wins, and the win line
    // pays 40.
    [Fact]
    public void EveryPairFoundWithinTheFlipsWinsTheCards()
    {
        TestGame.NewPlayer();
        PlayerInfo.instance.gold = 20;
        DialogChoiceInfo.NewDialogChoiceInfo(4001, null).OnDoneEvent();
        Assert.Equal(0, (int)PlayerInfo.instance.gold);
        Transform cards = UIManager.Instance.FindWindow<CardWindow>().transform.Find("mTrCard");
        Assert.False(cards.Find("8").gameObject.activeSelf);
        var faces = Enumerable.Range(0, 8).GroupBy(i => cards.Find(i + "/icon").GetComponent<UISprite>().spriteName);
        List<int> order = faces.SelectMany(f => f).ToList();
        Assert.DoesNotContain("sprite mTrCard/", Program.Screen());
        for (int i = 0; i < 8; i += 2)
        {
            if (i == 6) Assert.Contains("label mLabTurnCount: 6", Program.Screen());
            Do("click CardWindow/mTrCard/" + order[i], "sprite mTrCard/" + order[i] + "/icon: " + faces.First(f => f.Contains(order[i])).Key);
            Do("click CardWindow/mTrCard/" + order[i + 1]);
            if (i < 6) TestGame.Until(() => !cards.Find(order[i + 1].ToString()).gameObject.activeSelf);
        }
        TestGame.Until(() => Program.Screen().Contains("Every pair found."));
        Assert.DoesNotContain("[CardWindow]", Program.Screen());
        Do("click DialogWindow.OnClickCloseDialog");
        Assert.Equal(40, (int)PlayerInfo.instance.gold);
    }

    // Stones: whoever takes the last one wins. From 6, taking 2 leaves the rival 4, and whatever it takes the player
    // takes the rest; from 4 the rival always leaves none. Each game calls back with its result.
    [Fact]
    public void WhoeverTakesTheLastStoneWinsTheStones()
    {
        TestGame.NewPlayer();
        var results = new List<bool>();
        GamblingGameWindow game = UIManager.Instance.OpenWindow<GamblingGameWindow>();
        game.OnOpenGame("Rook", 6, 3, won => results.Add(won));
        Do("click GamblingGameWindow/mTrOp/2", "Rook takes");
        int left = int.Parse(Regex.Match(Program.Screen(), @"Stones left: (\d)").Groups[1].Value);
        Do("click GamblingGameWindow/mTrOp/" + left, "You took the last stone and beat Rook!");
        Do("click ConfirmWindow.OnClickOk");

        UIManager.Instance.OpenWindow<GamblingGameWindow>().OnOpenGame("Rook", 4, 3, won => results.Add(won));
        Do("click GamblingGameWindow/mTrOp/1", "Rook took the last stone. You lose.");
        Do("click ConfirmWindow.OnClickOk");
        Assert.Equal(new[] { true, false }, results);
        Assert.DoesNotContain("[GamblingGameWindow]", Program.Screen());
    }

    // The Minstrel's first tune has one note, heard on the console: played back on its key, it wins, counts the tune
    // and pays reward 151.
    [Fact]
    public void TheTunePlayedBackWinsAndCounts()
    {
        TestGame.NewPlayer();
        DialogChoiceInfo.NewDialogChoiceInfo(4003, null).OnDoneEvent();
        var heard = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(heard);
        try
        {
            Do("click MusicGameWindow.OnClickPlay");
            TestGame.Until(() => heard.ToString().Contains("sound piano"));
        }
        finally { System.Console.SetOut(console); }
        int note = int.Parse(Regex.Match(heard.ToString(), @"sound piano(\d)").Groups[1].Value);
        Do("click MusicGameWindow.OnClickStart");
        Do("click MusicGameWindow/mTrMusic/" + (note - 1), "You played the tune right!");
        Assert.Contains("label mTrData/0/Label: " + note, Program.Screen());
        Do("click ConfirmWindow.OnClickOk");
        Assert.Equal((1, 30, 10), ((int)PlayerInfo.instance.musicGame, (int)PlayerInfo.instance.gold, (int)PlayerInfo.instance.exp));
        Assert.DoesNotContain("[MusicGameWindow]", Program.Screen());
    }
}
