using System.IO;
using Xunit;

// The town: walking to the Elder, his dialog and its script, the refused training, the portal, the transfer scroll.
public class TownTests
{
    static Player player { get { return PlayerStage.Instance.player; } }

    static void Run(string command) { Program.Execute(command, TextWriter.Null); }

    // A tap walks the player next to the Elder and the pad bumps into him: he says his line. The training is refused
    // for want of gold and the line is recorded, so he says another the next time; the portal leads to the first floor.
    [Fact]
    public void ThePlayerTalksToTheElderIsRefusedTrainingAndTakesThePortalDown()
    {
        TestGame.NewPlayer();
        Program.Tap(3, 10);
        TestGame.Until(() => player.xPos == 3 && player.yPos == 10 && !player.isMoving);
        Run("click MainWindow/mTrWalkOp/btn1");
        TestGame.Until(() => Program.Screen().Contains("label top/name: Elder"));
        Assert.Contains("label choices/DialogChoiceItemUI(Clone)/name: Train (1 gold)", Program.Screen());

        Run("click DialogWindow/choices/DialogChoiceItemUI(Clone) DialogChoiceItemUI.OnClickChoice");
        TestGame.Until(() => Program.Screen().Contains("Not enough gold."));
        Assert.DoesNotContain("[DialogWindow]", Program.Screen());
        Assert.Equal(0, (int)PlayerInfo.instance.gold);

        Program.Tap(4, 10);
        TestGame.Until(() => Program.Screen().Contains("Back again? Training still costs 1 gold."));
        Run("click DialogWindow.OnClickCloseDialog");
        Assert.DoesNotContain("[DialogWindow]", Program.Screen());

        Program.Tap(0, 11);
        TestGame.Until(() => Program.Screen().Contains("stage DungeonStage, map scene1 (Dungeon, Floor 1), player at 1,7"));
    }

    // A script takes the first alternative whose conditions hold and whose dialog is not recorded; && and || join
    // conditions left to right; "dialog" and "level" are true with == when recorded (passed), and any other operator
    // negates; "click" tests the NPC's talk count (range*100+seed: count % seed == range); -1 when none is left.
    // A recorded dialog opens no window and calls back at once.
    [Fact]
    public void DialogScriptsPickTheFirstEligibleUnrecordedDialog()
    {
        TestGame.NewPlayer();
        Assert.Equal(1, PlayerInfo.instance.highestFloor);
        Assert.Equal(5, Utils.DialogParsing("(maxfloor>=1&&dialog!=1)id=5;id=6"));
        Assert.Equal(6, Utils.DialogParsing("(maxfloor>1||dialog==1)id=5;id=6"));
        Assert.Equal(5, Utils.DialogParsing("(maxfloor>1||dialog!=1)id=5;id=6"));
        Assert.Equal(6, Utils.DialogParsing("(level==1)id=5;id=6"));

        NPCInfo elder = NPCInfo.NewNPCInfo(1);
        Assert.Equal(6, Utils.DialogParsing("(click==102)id=5;id=6", elder));
        elder.dialogCount = 3;
        Assert.Equal(5, Utils.DialogParsing("(click==102)id=5;id=6", elder));

        DialogManager.GetInst().RecordDialog(DialogInfo.NewDialogInfo(2));
        Assert.False(DialogManager.GetInst().HasDialog(2));
        DialogManager.GetInst().RecordDialog(DialogInfo.NewDialogInfo(1));
        Assert.Equal(5, Utils.DialogParsing("(dialog==1)id=5;id=6"));
        Assert.Equal(3, elder.dialogID);
        Assert.Equal(-1, Utils.DialogParsing("id=1"));

        bool done = false;
        Utils.OpenDailog(1, null, () => done = true);
        Assert.True(done);
        Assert.DoesNotContain("[DialogWindow]", Program.Screen());
    }

    // Training costs the train gold: without it nothing is taken; with it the gold is paid and the training area's
    // dialog opens.
    [Fact]
    public void TrainingTakesTheGoldAndOpensTheTrainingArea()
    {
        TestGame.NewPlayer();
        DialogChoiceInfo train = DialogChoiceInfo.NewDialogChoiceInfo(1, null);
        PlayerInfo.instance.gold = 3;
        train.OnDoneEvent();
        Assert.Equal(2, (int)PlayerInfo.instance.gold);
        TestGame.Until(() => Program.Screen().Contains("The Elder drills you until dusk."));
    }

    // The scroll lists the town and each floor up to the highest reached (the town's layer, raised on entering it);
    // transferring to the town spends one scroll and lands on the map's start tile.
    [Fact]
    public void TheTransferScrollTakesThePlayerToTheChosenFloor()
    {
        TestGame.NewPlayer();
        Run("click MainWindow/mTrWalkOp/btn1");
        TestGame.Until(() => player.xPos == 3);
        ItemInfo scroll = BagManager.GetInst().AddItem(2100, 2);
        UIManager.Instance.OpenWindow<TransferWindow>().OpenTransfer(scroll);
        TestGame.Until(() => Program.Screen().Contains("label mScroll/1/mLabName: 1"));
        Assert.Contains("label mScroll/0/mLabName: Old Town", Program.Screen());

        Run("click TransferWindow/mScroll/0 TransferItemUI.OnClickItem");
        Run("click TransferWindow.OnClickTransfer");
        TestGame.Until(() => player.xPos == 2 && player.yPos == 8 && Stage.curstage is TownStage);
        Assert.Equal(1, BagManager.GetInst().GetItemCount(2100));
    }
}
