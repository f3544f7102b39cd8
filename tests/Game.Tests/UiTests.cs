/*
 * These tests open the game's windows through UIManager, click them with Program.Click, and check
 * labels, input values, toggles, grid layout and a scroll list. EmptyScene serves windows that
 * only need a prefab loader. NewGame runs the first scene until the config tables are read and
 * then builds the game data, for windows that read items, flags or player info.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's windows: opened through UIManager, clicked as the start's click command does.
public class UiTests
{
    // An empty scene with the loader that UIManager takes its prefabs from.
    internal static void EmptyScene()
    {
        TestGame.ClearScene();
        // UIManager loads window prefabs through this loader, so it must exist before any window
        // is opened.
        new GameObject("Loader").AddComponent<LoaderManager>();
    }

    // The game from its first scene until the config tables are read, then its data made as the login makes it.
    internal static void NewGame()
    {
        TestGame.ClearScene();
        Program.CreateScene();
        // The loader is made by the scene while the game runs, so it is null-checked on each step;
        // after at most 300 steps the assert below reports a load that never finished.
        for (int i = 0; i < 300 && !(LoaderManager.Instance != null && LoaderManager.Instance.configComplete); i++) Program.RunFor(0f);
        Assert.True(LoaderManager.Instance.configComplete);
        // Game data is made here, as at login, because the windows below read the bag, flags and
        // player info.
        GameDataManager.Instance.InitGameData();
    }

    [Fact]
    public void TheLaunchWindowShowsTheConfigProgressInItsLabelAndSlider()
    {
        EmptyScene();
        LaunchWindow launch = UIManager.Instance.OpenWindow<LaunchWindow>(false);
        launch.SetTexture();
        launch.SetConfigProgress(0.256f);
        TestGame.Frames(2);

        Assert.Contains("[LaunchWindow]", Program.Screen());
        // The fraction 0.256 is shown as 25.6%, and the slider takes the raw fraction, compared to
        // three decimals.
        Assert.Contains("configProgress: 25.6%", Program.Screen());
        Assert.Equal(0.256f, launch.slider.value, 3);
        Assert.True(launch.slider.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ClicksOnTheNumberButtonsStepTheCountWithinTheStack()
    {
        NewGame();
        ItemInfo item = ItemInfo.NewItemInfo(40000, 3);
        NumberInputWindow window = UIManager.Instance.OpenWindow<NumberInputWindow>();
        int chosen = 0;
        window.OpenNumberInput(item, (i, n) => chosen = n);
        UIInput input = window.GetComponentsInChildren<UIInput>().Single();
        // The input opens at the stack's size of 3.
        Assert.Equal("3", input.value);

        // The count moves 3 → 2 → 1 → 1 → 2: the third subtraction is held at 1, and the add then
        // gives 2.
        foreach (string button in new[] { "mGoSub", "mGoSub", "mGoSub", "mGoAdd" })
            Program.Click("NumberInputWindow/" + button, null);
        Assert.Equal("2", input.value);

        // OK passes the final count to the callback given to OpenNumberInput.
        Program.Click("NumberInputWindow.OnClickOk", null);
        Assert.Equal(2, chosen);
    }

    [Fact]
    public void AClickedToggleOfTheAutoSellWindowSavesItsFlag()
    {
        NewGame();
        // Only bit 21 is set, so the suit toggle opens on and the shiping toggle opens off.
        HangUpManager.GetInst().SetAotoSellEquipFlag(1 << 21);
        AotoSellEquipWindow window = UIManager.Instance.OpenWindow<AotoSellEquipWindow>();
        TestGame.Frames(1);
        UIToggle suit = window.transform.Find("mTogSuit").GetComponent<UIToggle>();
        UIToggle shiping = window.transform.Find("mTogShiping").GetComponent<UIToggle>();
        Assert.True(suit.value);
        Assert.False(shiping.value);

        // Each click flips its toggle and saves it: shiping sets bit 20 and suit clears bit 21, as
        // the asserts show.
        Program.Click("AotoSellEquipWindow/mTogShiping", null);
        Program.Click("AotoSellEquipWindow/mTogSuit", null);

        Assert.True(shiping.value);
        Assert.False(suit.value);
        Assert.True(HangUpManager.GetInst().GetAotoSellFlag(20));
        Assert.False(HangUpManager.GetInst().GetAotoSellFlag(21));
    }

    [Fact]
    public void TheAwardWindowLaysItsItemsOutInTheRowsOfItsGrid()
    {
        EmptyScene();
        ShowAwardWindow window = UIManager.Instance.InitWindow<ShowAwardWindow>();
        UIGrid grid = window.GetComponentsInChildren<UIGrid>(true).Single();
        // The grid's cells as the window's prefab sets them.
        grid.maxPerLine = 2;
        // With two cells per line at 100 × 80, three items fall at (0, 0), (100, 0) and the next
        // row at (0, -80).
        grid.cellWidth = 100;
        grid.cellHeight = 80;
        var awards = new List<HangUpSettlementItemInfo>
        {
            new HangUpSettlementItemInfo(new PropertyIconInfo(PropertyName.Gold, 500), 500),
            new HangUpSettlementItemInfo(new PropertyIconInfo(PropertyName.Exp, 1), 1),
            new HangUpSettlementItemInfo(new PropertyIconInfo(PropertyName.Money, 3), 3),
        };
        // The parameter list holds the awards and a string.
        UIManager.Instance.OpenWindowByParamList<ShowAwardWindow>(new List<object> { awards, "got" });
        TestGame.Frames(1);

        FinalItemUI[] items = grid.GetComponentsInChildren<FinalItemUI>();
        Assert.Equal(new[] { new Vector3(0, 0), new Vector3(100, 0), new Vector3(0, -80) }, items.Select(i => i.transform.localPosition));
        // Gold and Money show their counts, while the Exp item's number label stays empty.
        Assert.Equal(new[] { "500", "", "3" }, items.Select(i => i.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "mLabNum").text));
        Assert.Equal(new[] { "coin", "exp", "lansezuanshi" }, items.Select(i => i.GetComponentsInChildren<UISprite>(true).Single(s => s.name == "mSprIcon").spriteName));
    }

    [Fact]
    public void TheTowerFloorListMakesOneItemPerFloorAndHidesTheRestWhenRefilledShorter()
    {
        NewGame();
        // The window is built first so that its scroll view can be found before it is opened.
        TowerChooseWindow window = UIManager.Instance.InitWindow<TowerChooseWindow>();
        BetterScrollView scroll = window.GetComponentsInChildren<BetterScrollView>(true).Single();
        UIManager.Instance.OpenWindow<TowerChooseWindow>();
        PlayerInfo.instance.towerMaxLevel = 46;
        window.OpenTowerStartFloor(21, floor => { });
        TestGame.Frames(2);

        TransferItemUI[] items = scroll.GetComponentsInChildren<TransferItemUI>();
        // With a tower maximum of 46 and start floor 21, the list holds floors 1, 11, 21 and 31.
        Assert.Equal(new[] { 1, 11, 21, 31 }, items.Select(i => i.nowTransferInfo.layer));
        Assert.Equal(new[] { "1", "11", "21", "31" }, items.Select(i => i.mLabName.text));
        Assert.Equal(-scroll.cellHeight, items[1].transform.localPosition.y - items[0].transform.localPosition.y);
        // The selection marker sits on the item for the start floor given, 21.
        Assert.Equal(items[2].transform.localPosition, window.transform.Find("mTrSelect").localPosition);

        PlayerInfo.instance.towerMaxLevel = 20;
        window.OpenTowerStartFloor(1, floor => { });
        // Without includeInactive, GetComponentsInChildren skips hidden items, so only the two
        // items of the shorter fill are counted.
        items = scroll.GetComponentsInChildren<TransferItemUI>();
        Assert.Equal(new[] { "1", "5" }, items.Select(i => i.mLabName.text));
    }
}
