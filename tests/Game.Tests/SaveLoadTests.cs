using System.IO;
using System.Linq;
using Xunit;

// A player's progress across a quit and the next start, through the saves the game's managers write and read.
public class SaveLoadTests
{
    static Player player { get { return PlayerStage.Instance.player; } }

    static Mob Rat()
    {
        Mob rat = null;
        PlayerStage.tileMapMng.GetSceneObjs(SceneObjType.Mob, o => rat = (Mob)o);
        return rat;
    }

    // What the player's managers hold: hp, gold, exp, level, the sword and cap (if any) worn, a recorded dialog and the
    // bag.
    static string Progress()
    {
        PlayerInfo p = PlayerInfo.instance;
        var bag = BagManager.GetInst().GetItemList(i => true).Select(i => i.configId + "x" + i.count).OrderBy(s => s);
        return string.Join(" ", p.hp, p.gold, p.exp, p.level, p.GetEquip(ItemSubType.Sword).configId,
            p.GetEquip(ItemSubType.Helmet)?.configId, DialogManager.GetInst().HasDialog(1), string.Join(",", bag));
    }

    static string OpenFog()
    {
        PlayerStage.tileMapMng.SaveScene();
        return string.Join(",", SceneDataManager.GetInst().GetSaveTileMap("scene1").openTile.OrderBy(t => t));
    }

    // The next start: the first scene again, the login's Start.
    static void Start()
    {
        TestGame.ClearScene();
        Program.CreateScene();
        TestGame.Until(() => Program.Screen().Contains("[LoginWindow]"));
        Program.Execute("click LoginWindow.OnClickStart", TextWriter.Null);
    }

    // Town, floor 1, a blow at the rat, the chest's gold and items, a cap worn, quit: the next start loads all of it
    // and lands on the saved tile, with the fog as opened and the rat as hit.
    [Fact]
    public void ADungeonRunComesBackAtTheNextStart()
    {
        DungeonTests.ToFloorOne();
        DialogManager.GetInst().RecordDialog(DialogInfo.NewDialogInfo(1));
        Mob rat = Rat();
        DungeonTests.Press(1, () => player.xPos == 2);
        DungeonTests.Press(1, () => player.xPos == 3);
        DungeonTests.Press(1, () => rat.hp < rat.maxHp);
        DungeonTests.Press(3, () => player.xPos == 2);
        DungeonTests.Press(3, () => player.xPos == 1);
        DungeonTests.Press(0, () => player.yPos == 8);
        DungeonTests.Press(0, () => player.yPos == 9);
        BagManager bag = BagManager.GetInst();
        DungeonTests.Press(0, () => bag.GetItemCount(301) == 1 && bag.GetItemCount(305) == 4);
        TestGame.Until(DungeonTests.Ready);
        PlayerInfo.instance.WearEquip((EquipItemInfo)bag.GetItemInfobyConfigId(301)[0]);
        Assert.Equal(50, (int)PlayerInfo.instance.gold);
        string progress = Progress(), fog = OpenFog();
        int ratHp = rat.hp;
        Program.Quit();

        Start();
        Assert.Equal(progress, Progress());
        TestGame.InMap();
        Assert.Contains("map scene1 (Dungeon, Floor 1), player at 1,9", Program.Screen());
        Assert.Equal(fog, OpenFog());
        Assert.Equal(ratHp, Rat().hp);
    }

    // The Swordmaster's seal is refused while the Short Sword is worn; with the Spare Sword worn it takes the Short
    // Sword from the bag for the Sleeping Blade. With the blade and then the Spare Sword worn, the next start (whose
    // save check clears a save holding the blade beside a Short Sword) loads the same player on the same tile.
    [Fact]
    public void TheSealsBladeLeavesNoShortSwordAndTheNextStartKeepsThePlayer()
    {
        TestGame.NewPlayerOn("guild", 4, 11);
        BagManager bag = BagManager.GetInst();
        bag.AddItem(40001);
        const string seal = "click DialogWindow/choices/DialogChoiceItemUI(Clone)#3 DialogChoiceItemUI.OnClickChoice";
        Program.Tap(5, 11);
        TestGame.Until(() => Program.Screen().Contains("Break the blade's seal"));
        BagTests.Do(seal, "Not enough items.");
        PlayerInfo.instance.WearEquip((EquipItemInfo)bag.GetItemInfobyConfigId(40001)[0]);
        Program.Tap(5, 11);
        TestGame.Until(() => Program.Screen().Contains("Break the blade's seal"));
        BagTests.Do(seal);
        TestGame.Until(() => bag.GetItemCount(34024) == 1);
        Assert.Equal(0, bag.GetItemCount(40000));
        PlayerInfo.instance.WearEquip((EquipItemInfo)bag.GetItemInfobyConfigId(34024)[0]);
        PlayerInfo.instance.WearEquip((EquipItemInfo)bag.GetItemInfobyConfigId(40001)[0]);
        string progress = Progress();
        Program.Quit();

        Start();
        Assert.Equal(progress, Progress());
        TestGame.InMap();
        Assert.Contains("map guild (Guild Hall), player at 4,11", Program.Screen());
    }

    // The purchase save put back as it was one save ago (its key older than the one the keychain holds) is refused
    // at Start with confirm 210; the save stays, and Start refuses it again.
    [Fact]
    public void ASaveRolledBackToAnEarlierCopyIsRefused()
    {
        TestGame.NewPlayer();
        Program.Execute("pause", TextWriter.Null);
        string purchase = GameDataBase.dontClearChacePath + GameDataBase.GetHashKey("IapManager", true) + ".data";
        byte[] earlier = File.ReadAllBytes(purchase);
        Program.Quit();
        File.WriteAllBytes(purchase, earlier);

        Start();
        for (int i = 0; i < 2; i++)
        {
            TestGame.Until(() => Program.Screen().Contains("This save does not match the one last written"));
            Program.Execute("click ConfirmWindow.OnClickOk", TextWriter.Null);
            Assert.DoesNotContain("[ConfirmWindow]", Program.Screen());
            Program.Execute("click LoginWindow.OnClickStart", TextWriter.Null);
        }
        Assert.True(Stage.curstage is LoginStage && PlayerStage.tileMapMng == null);
    }
}
