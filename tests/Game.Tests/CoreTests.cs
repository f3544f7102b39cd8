using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's core classes: ProtectInt, the state machine, the pools, the easing curves, the logger.
public class CoreTests
{
    // As MainGame.Awake does at every start.
    static void NewProtectKeys()
    {
        ProtectInt.randomValue1 = UnityEngine.Random.Range(1, 100000000) | 1;
        ProtectInt.randomOrderValue = UnityEngine.Random.Range(1, 100000000) | 1;
        ProtectInt.randomOrder = UnityEngine.Random.Range(1, 10000) | 1;
    }

    [Fact]
    public void AProtectIntKeepsItsValueThroughTheCallersArithmeticAndNewKeys()
    {
        ProtectInt buyCount = 0, price = 300, sum = 1000;
        buyCount++;
        sum += price;
        sum -= 1;
        NewProtectKeys();
        buyCount++;
        Assert.Equal(2, (int)buyCount);
        Assert.Equal(1299, (int)sum);
        Assert.True(sum > 1298 && sum < 1300 && sum == 1299 && buyCount < price);
    }

    // The purse is a ProtectInt in IapManager; it goes through the protobuf save and back at the next start.
    // The save goes to a folder of its own, and the save flags are put back, so that later tests see no player.
    [Fact]
    public void MoneyAndRechargeCountComeBackFromASaveAfterNewKeys()
    {
        EngineTests.StartToLogin();
        string clearPath = GameDataBase.clearChacePath, keepPath = GameDataBase.dontClearChacePath;
        string dir = Path.Combine(Path.GetTempPath(), "core-save-" + Guid.NewGuid()) + "/";
        string saveKey = MainGame.saveKey, keyValue = IapManager.fileKeyValue;
        int fileNumber = MainGame.fileNumber, prefNumber = PlayerPrefs.GetInt("lostcastle_filenumber", 0);
        int saving = PlayerPrefs.GetInt("fileSaveing", 1), saveFlag = PlayerPrefs.GetInt("SaveFlag", 0);
        bool couldSave = GameDataManager.canSave;
        Action zuoBi = ProtectInt.actionZuoBi;
        int reports = 0;
        // IapManager's own handler (it clears the save and starts over) is set aside, so a fault fails here.
        void Start() { ProtectInt.actionZuoBi = () => reports++; GameDataManager.Instance.InitGameData(); ProtectInt.actionZuoBi = () => reports++; }
        GameDataBase.dontClearChacePath = dir;
        GameDataBase.clearChacePath = dir + "Data/";
        try
        {
            Start();
            IapManager iap = IapManager.GetInst();
            iap.money += 350;
            iap.money -= 100;
            iap.rechargeCount++;
            GameDataManager.canSave = true;
            GameDataManager.Instance.SaveData();
            GameDataManager.Instance.ClearGameData();

            NewProtectKeys();
            Start();
            iap = IapManager.GetInst();
            Assert.Equal(250, iap.money);
            Assert.Equal(1, iap.rechargeCount);
            Assert.Equal(0, reports);
        }
        finally
        {
            GameDataManager.Instance.ClearGameData();
            ProtectInt.actionZuoBi = zuoBi;
            GameDataManager.canSave = couldSave;
            GameDataBase.clearChacePath = clearPath;
            GameDataBase.dontClearChacePath = keepPath;
            MainGame.saveKey = saveKey;
            IapManager.fileKeyValue = keyValue;
            MainGame.fileNumber = fileNumber;
            PlayerPrefs.SetInt("lostcastle_filenumber", prefNumber);
            PlayerPrefs.SetInt("fileSaveing", saving);
            PlayerPrefs.SetInt("SaveFlag", saveFlag);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }

    // A memory search for the number finds nothing, and a change to any bit of any stored word is reported to
    // actionZuoBi (IapManager's handler then treats the player as a cheat).
    [Fact]
    public void AProtectIntIsNotStoredInTheClearAndAnyEditIsReported()
    {
        NewProtectKeys();
        ProtectInt gold = 123456;
        FieldInfo[] words = typeof(ProtectInt).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        Assert.DoesNotContain(words, f => Equals(f.GetValue(gold), 123456));

        Action saved = ProtectInt.actionZuoBi;
        int reports = 0;
        ProtectInt.actionZuoBi = () => reports++;
        var unreported = new List<string>();
        try
        {
            Assert.Equal(123456, (int)gold);
            Assert.Equal(0, reports);
            foreach (FieldInfo f in words.Where(f => f.FieldType == typeof(int)))
                for (int bit = 0; bit < 32; bit++)
                {
                    object edited = gold;
                    f.SetValue(edited, (int)f.GetValue(edited) ^ (1 << bit));
                    int before = reports;
                    int read = ((ProtectInt)edited).value;
                    if (reports == before) unreported.Add(f.Name + " bit " + bit + " reads " + read);
                }
        }
        finally
        {
            ProtectInt.actionZuoBi = saved;
        }
        Assert.Empty(unreported);
    }

    // A machine shaped as Stage builds it: start, then mainloop with sub-states, and a way back from mainloop.
    [Fact]
    public void TheStateMachineMovesAlongItsTransitionsThroughSubStates()
    {
        var log = new List<string>();
        var machine = new fsm.Machine();
        fsm.State Make(string name, fsm.State parent)
        {
            var s = new fsm.State(name, parent);
            s.onEnter = (from, to, e) => log.Add("+" + name);
            s.onExit = (from, to, e) => log.Add("-" + name);
            s.onAction = cur => log.Add("*" + name);
            return s;
        }
        fsm.State start = Make("start", machine), mainloop = Make("mainloop", machine);
        fsm.State load = Make("load", mainloop), play = Make("play", mainloop);
        start.Add<fsm.EventTransition>(mainloop, 1);
        load.Add<fsm.EventTransition>(play, 2);
        mainloop.Add<fsm.EventTransition>(start, 3);
        // An event sent while a transition runs waits until it is done: here, until mainloop's first sub-state is in.
        mainloop.onEnter += (from, to, e) => machine.Send(2);

        machine.Start();
        machine.Send(2);
        Assert.Equal("+start", string.Join(" ", log));
        log.Clear();
        machine.Send(1);
        Assert.Equal("-start +mainloop +load -load +play", string.Join(" ", log));
        log.Clear();
        machine.Update();
        machine.Send(1);
        Assert.Equal("*mainloop *play", string.Join(" ", log));
        log.Clear();
        machine.Send(3);
        Assert.Equal("-play -mainloop +start", string.Join(" ", log));
        Assert.Same(start, machine.curState);
    }

    // ActorCanvasPool keeps objects only for its limitNum most asked keys; a cached object destroyed meanwhile
    // is dropped, not handed out.
    [Fact]
    public void APoolHandsBackWhatWasRevertedForItsMostAskedKeys()
    {
        TestGame.ClearScene();
        var pool = new ActorCanvasPool { limitNum = 1 };
        const string hero = "Actor/hero/ActorCanvas", mob = "Actor/mob/ActorCanvas";
        ActorCanvas b = pool.GetObject(mob);
        ActorCanvas a = pool.GetObject(hero), inUse = pool.GetObject(hero);
        pool.RevertObject(hero, a);
        Assert.Same(a, pool.GetObject(hero));
        Assert.Equal(3, pool.nowNum);

        pool.RevertObject(hero, a);
        pool.RevertObject(mob, b);
        Assert.Equal(2, pool.nowNum);
        TestGame.Frames(1);
        Assert.True(b == null, "the less asked key's object is destroyed");
        Assert.True(a != null && inUse != null);

        UnityEngine.Object.Destroy(a.gameObject);
        TestGame.Frames(1);
        ActorCanvas fresh = pool.GetObject(hero);
        Assert.True(fresh != null && fresh != a);
        Assert.Equal(2, pool.nowNum);
    }

    public static IEnumerable<object[]> EaseTypes()
    {
        return Enum.GetValues(typeof(Ease.Type)).Cast<object>().Select(t => new[] { t });
    }

    // Each easing starts at 0 and ends at 1 (unclamped, as ValueCurveInfo samples it); and Curve.StartCurve, as the
    // windows call it, gives `from` first and `to` last, then the end call.
    [Theory]
    [MemberData(nameof(EaseTypes))]
    public void EachEaseStartsAtFromAndEndsAtTo(Ease.Type type)
    {
        Assert.Equal(0f, Ease.TypeToFunction(type)(0f), 4);
        Assert.Equal(1f, Ease.TypeToFunction(type)(1f), 4);
        var values = new List<float>();
        bool ended = false;
        Curve.StartCurve(type, 2f, 7f, 0.02f, values.Add, () => ended = true);
        Curve.Tick();
        Thread.Sleep(40);
        TestGame.Frames(1);
        Curve.Tick();
        Assert.Equal(2f, values.First(), 3);
        Assert.Equal(7f, values.Last(), 3);
        Assert.True(ended);
    }

    [Fact]
    public void DebugerPrintsOnlyTheLayersInItsMask()
    {
        int mask = Debuger.debugerMask;
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Debuger.debugerMask = ~(1 << (int)DebugerLayer.Default);
            Debuger.Log("default hidden");
            Debuger.Log("high priority shown", LogPriority.High);
            Debuger.Log("table shown", DebugColor.Green, DebugerLayer.LoadTable);
            Debuger.debugerMask = 1 << (int)DebugerLayer.Default;
            Debuger.Log("default shown");
            Debuger.Log("table hidden", DebugColor.Green, DebugerLayer.LoadTable);
        }
        finally
        {
            Console.SetOut(console);
            Debuger.debugerMask = mask;
        }
        string text = output.ToString();
        Assert.DoesNotContain("hidden", text);
        Assert.Contains("high priority shown", text);
        Assert.Contains("table shown", text);
        Assert.Contains("default shown", text);
    }
}
