using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

// Saves through the game's own managers, read back as the next start reads them.
public class SaveTests : System.IDisposable
{
    // The next test starts without these saves.
    public void Dispose() { GameDataBase.ClearChace(); }

    // The game's periodic save (allowed once a map is built), then the managers loaded anew as at the next start.
    static void SaveAndLoadAgain()
    {
        GameDataManager.canSave = true;
        try { GameDataManager.Instance.SaveData(); }
        finally { GameDataManager.canSave = false; }
        GameDataManager.Instance.ClearGameData();
        GameDataManager.Instance.InitGameData();
    }

    [Fact]
    public void ASceneSObjectsComeBackFromTheSave()
    {
        StartedGame.Load();
        SenenObjData data = new SenenObjData(42) { openArea = "gate", triggerID = 7, nextX = 3, curY = 4, speed = 1.5f, direction = MoveDirection.Backward, isPass = true };
        data.summonDatas.Add(new SummonData { spriteName = "skeleton", mobInfoId = 11 });
        data.summonDatas.Add(new SummonData { spriteName = "bat", mobInfoId = 12 });
        TileData mob = new TileData(SceneObjType.Mob, 3, 5, 6, 9, data) { dynamicData = new SenenObjDynamic((SenenObjDynamic)null) { intParam = 80 } };
        mob.dynamicData.objBuff = new List<SceneObjBuff> { new SceneObjBuff { buffId = 301, buffRound = 2, overlayCount = 1 } };
        // A floor, as the maps hold them: no object data.
        TileData floor = new TileData(SceneObjType.Floor, 1, 5, 6, 2, null) { dynamicData = new SenenObjDynamic((SenenObjDynamic)null) };
        SaveTileMap map = new SaveTileMap();
        map.tileFixAreaDic[mob.id] = mob;
        map.tileFixAreaDic[floor.id] = floor;
        map.openTile.Add(mob.id);
        SceneDataManager.GetInst().SaveScene("savetestmap", map);

        SaveAndLoadAgain();

        SaveTileMap back = SceneDataManager.GetInst().GetSaveTileMap("savetestmap");
        Assert.NotNull(back);
        Assert.Equal(new[] { mob.id }, back.openTile);
        Assert.Null(back.GetTileData(floor.id).sceneObjData);
        TileData mobBack = back.GetTileData(mob.id);
        Assert.Equal((SceneObjType.Mob, 3, 5, 6, 9), (mobBack.sceneObjType, mobBack.layer, mobBack.x, mobBack.y, mobBack.spriteId));
        SenenObjData d = mobBack.sceneObjData;
        Assert.Equal((42, "gate", 7, 3, 4, 1.5f, MoveDirection.Backward, true), (d.relevanceID, d.openArea, d.triggerID, d.nextX, d.curY, d.speed, d.direction, d.isPass));
        Assert.Equal(new[] { ("skeleton", 11), ("bat", 12) }, d.summonDatas.Select(s => (s.spriteName, s.mobInfoId)));
        Assert.Equal(80, (int)mobBack.dynamicData.intParam);
        Assert.Equal((301, 2, 1), (mobBack.dynamicData.objBuff[0].buffId, mobBack.dynamicData.objBuff[0].buffRound, mobBack.dynamicData.objBuff[0].overlayCount));
    }

    [Fact]
    public void TheBagSItemsComeBackFromTheSave()
    {
        StartedGame.Load();
        StartedGame.AddRow("BagItemTable", 90001, new BagItemData { id = 90001, itemSubType = (int)ItemSubType.Material, overlayCount = 20, quality = 2 });
        BagManager.GetInst().AddItem(90001, 45);

        SaveAndLoadAgain();

        Assert.Equal(new[] { 5, 20, 20 }, BagManager.GetInst().GetItemInfobyConfigId(90001).Select(i => i.count).OrderBy(c => c));
    }

    // A kill's achievement comes back from its save (beside the purchases, where a cleared save leaves it): First Blood
    // paid once, its points counted, and the next kill counts on from the saved progress without paying it again.
    [Fact]
    public void AReachedAchievementComesBackFromTheSave()
    {
        TestGame.NewInstall();
        StartedGame.Load();
        int money = IapManager.GetInst().money;
        AchievementManager.GetInst().UpdateAchievement(AchievementType.mobnum, 1, AchievementUpdateType.add, 0);
        Assert.Equal((money + 10, 5), (IapManager.GetInst().money, AchievementManager.GetInst().achievementPoint));

        SaveAndLoadAgain();

        AchievementManager.GetInst().UpdateAchievement(AchievementType.mobnum, 1, AchievementUpdateType.add, 0);
        AchievementInfo catcher = AchievementManager.GetInst().FindAchievementInfo(3001);
        Assert.Equal((money + 10, 5, 2), (IapManager.GetInst().money, AchievementManager.GetInst().achievementPoint, catcher.progress));
    }
}

static class StartedGame
{
    // The game at its login screen with its managers loaded, as LoginWindow.OnClickStart loads them.
    public static void Load()
    {
        TestGame.ClearScene();
        Program.CreateScene();
        Program.RunFor(2f);
        GameDataManager.Instance.InitGameData();
    }

    // A row for one of the game's tables, which the shipped assets leave empty.
    public static void AddRow(string table, object key, object row)
    {
        string field = key is string ? "mDicStringTableData" : "mDicTableData";
        IDictionary tables = (IDictionary)typeof(LoaderManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LoaderManager.Instance);
        ((IDictionary)tables[table])[key] = row;
    }
}

// The tile-map layers that PlayerStage's callers name (TileMapLayer) against the layers the map's own builders put things on.
public class SceneLayerTests
{
    [Fact]
    public void PlayerStageFindsEachThingOnItsLayer()
    {
        TestGame.ClearScene();
        UnityEngine.GameObject go = new UnityEngine.GameObject("map");
        tk2dTileMap map = go.AddComponent<tk2dTileMap>();
        map.data = UnityEngine.ScriptableObject.CreateInstance<tk2dTileMapData>();
        map.data.Layers = Enumerable.Range(0, 4).Select(_ => new tk2dRuntime.TileMap.LayerInfo()).ToArray();
        map.SpriteCollectionInst = go.AddComponent<tk2dSpriteCollectionData>();
        map.SpriteCollectionInst.spriteDefinitions = new[] { ("floor", SceneObjType.Floor), ("poison", SceneObjType.Poison), ("rock", SceneObjType.Wall) }
            .Select(d => new tk2dSpriteDefinition { name = d.Item1, sceneObjType = d.Item2 }).ToArray();
        PlayerStage stage = go.AddComponent<DungeonStage>();
        TileMapManager tiles = PlayerStage.tileMapMng = new TileMapManager { tileMap = map };
        TileMapManager.player = new Player();
        try
        {
            // InitData takes this from the map's table; a new map has been walked nowhere.
            typeof(TileMapManager).GetField("walkPoint", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tiles, new HashSet<int>());
            for (int x = 5; x <= 7; x++) tiles.CreateFloot(x, 5, "floor");
            tiles.CreatePoison(6, 5, "poison", 10);
            // As DropTreasure puts a thing on layer 3, less its drawing (which wants the art).
            tiles.CreateSceneObj(tiles.NewSceneObj(new TileData(3, 7, 5, 2)));

            // Free floor; floor under poison (Surface); floor under a wall (Obscured).
            Assert.Equal(new[] { true, false, false }, new[] { 5, 6, 7 }.Select(x => stage.CanPlace(x, 5)));
            Assert.True(stage.HasFloor(7, 5));
            Assert.Null(stage.GetSceneObj(6, 5));
            Assert.Equal(SceneObjType.Wall, stage.GetSceneObj(7, 5).sceneObjType);
        }
        finally
        {
            PlayerStage.tileMapMng = null;
            TileMapManager.player = null;
        }
    }
}
