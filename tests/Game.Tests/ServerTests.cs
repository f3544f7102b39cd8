extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in for the game's web server, started in-process on a free port, as the game's own code asks it.
public class ServerTests
{
    // The login asks the server's time; time away on the server's clock brings the ad and meeting counters round.
    [Fact]
    public void TheLoginTakesTheServersClock()
    {
        TestGame.NewInstall();
        Program.CreateScene();
        TestGame.Until(() => Program.Screen().Contains("ver1.03"));
        WithServer(null, s =>
        {
            long before = s.now;
            Assert.Equal("clicked LoginWindow.OnClickStart", Program.Click("LoginWindow.OnClickStart", null));
            Until(() => MainGame.Instance.wwwLoginTime > 0);
            Assert.InRange(MainGame.Instance.wwwLoginTime, before, s.now);

            IapManager iap = IapManager.GetInst();
            iap.adRewardCount = 10;
            iap.meetCount = 0;
            PlayerLoop.ApplicationPause(true);
            s.clockShift = 2 * 3600;
            PlayerLoop.ApplicationPause(false);
            Until(() => MainGame.Instance.wwwLoginTime > 0);
            // One ad back each 20 minutes away, one meeting each hour.
            Assert.Equal((4, 2), (iap.adRewardCount, (int)iap.meetCount));
        });
    }

    [Fact]
    public void ACheckedReplyIsTakenOnlyUnderTheSharedKey()
    {
        StartedGame.Load();
        WithServer(null, s =>
        {
            var (result, text) = Ask("settime.php?");
            Assert.Equal(WWWFormResult.Success, result);
            Assert.EndsWith(",0,0,1", text);
            Assert.InRange(long.Parse(text.Split(',')[0]), s.now - 5, s.now);
        });
        // A server under another key: the check it sends does not decrypt to the number asked.
        WithServer("another-3des-key-24byte!", s => Assert.Equal((WWWFormResult.fail, ""), Ask("settime.php?")));
    }

    // The cloud save: the upload packs and the server keeps it, the download checks it against the server's md5 and lays it back.
    [Fact]
    public void ACloudSaveComesBackAsItWent()
    {
        StartedGame.Load();
        WithServer(null, s =>
        {
            string file = GameDataBase.dontClearChacePath + "cloud.data";
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            AssetLoader.EResult? up = null, down = null;
            AssetLoader.Instance.UploadingGamedata(e => up = e);
            Until(() => up != null);
            File.Delete(file);
            AssetLoader.Instance.DownLoadingGamedata((e, wait) => down = e);
            Until(() => down != null);
            Assert.Equal((AssetLoader.EResult.Success, AssetLoader.EResult.Success), (up.Value, down.Value));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
            File.Delete(file);
        });
    }

    // Names are one account's each, the sign-in award is taken once a day, the board ranks by score.
    [Fact]
    public void TheServerKeepsEachAccountsStanding()
    {
        StartedGame.Load();
        string own = MainGame.gameServerID;
        int tower = PlayerInfo.instance.towerMaxLevel;
        WithServer(null, s =>
        {
            try
            {
                MainGame.gameServerID = "player-a";
                Assert.Equal("success", Ask("register.php?", "name", "Ann").text);
                PlayerInfo.instance.towerMaxLevel = 5;
                Rank(ServerRankType.tower);

                MainGame.gameServerID = "player-b";
                Assert.Equal("failed", Ask("register.php?", "name", "Ann").text);
                Assert.Equal("success", Ask("register.php?", "name", "Bob").text);
                PlayerInfo.instance.towerMaxLevel = 9;
                ServerRankNode board = Rank(ServerRankType.tower);
                Assert.Equal(new[] { ("Bob", 9, "player-b"), ("Ann", 5, "player-a") }, board.list.Select(i => (i.name, i.point, i.accountID)));
                Assert.Equal(1, board.myRank);

                Assert.Equal("1,0", Ask("login_gift.php?").text);
                Assert.Equal(new[] { "success", "failed" }, new[] { Ask("login_gift_get.php?").text, Ask("login_gift_get.php?").text });
                Assert.Equal("1,1", Ask("login_gift.php?").text);
                s.clockShift = 24 * 3600;
                Assert.Equal("2,0", Ask("login_gift.php?").text);
            }
            finally
            {
                MainGame.gameServerID = own;
                PlayerInfo.instance.towerMaxLevel = tower;
            }
        });
    }

    // What the server was sent comes back when it starts again: the name is still taken, the day's sign-in and the
    // update gift are refused, the board, the equips and the bind are there.
    [Fact]
    public void TheServerKeepsWhatItWasSentOverARestart()
    {
        StartedGame.Load();
        string own = MainGame.gameServerID;
        int tower = PlayerInfo.instance.towerMaxLevel;
        try
        {
            MainGame.gameServerID = "player-a";
            PlayerInfo.instance.towerMaxLevel = 5;
            WithServer(null, s =>
            {
                Assert.Equal("success", Ask("register.php?", "name", "Ann").text);
                Rank(ServerRankType.tower);
                Assert.Equal("success", Ask("login_gift_get.php?").text);
                Assert.Equal("1", Ask("update_gift.php?").text);
                Assert.Equal("success", Ask("bing_account.php?", "type", "1", "login", "ann", "serverid", "player-a", "times", "7").text);
            }, s =>
            {
                Assert.Equal(("failed", "0", "player-a|7"), (Ask("login_gift_get.php?").text, Ask("update_gift.php?").text, Ask("sync_account.php?", "type", "1", "login", "ann").text));
                Assert.NotEqual("nofile", Ask("getEquipInfo.php?", "target", "player-a").text);
                MainGame.gameServerID = "player-b";
                Assert.Equal("failed", Ask("register.php?", "name", "Ann").text);
                PlayerInfo.instance.towerMaxLevel = 3;
                Assert.Equal(new[] { ("Ann", 5), ("", 3) }, Rank(ServerRankType.tower).list.Select(i => (i.name, i.point)));
            });
        }
        finally
        {
            MainGame.gameServerID = own;
            PlayerInfo.instance.towerMaxLevel = tower;
        }
    }

    // A server on a free port (under the given 3DES key, else the shared one), the game's hosts sent to it while the test runs;
    // then, if asked, the server stopped and started again on its port and folder.
    internal static void WithServer(string _key, Action<server::GameServer> _test, Action<server::GameServer> _restarted = null)
    {
        string map = Environment.GetEnvironmentVariable("GAME_HOST_MAP");
        string key = Environment.GetEnvironmentVariable("CDKEYGEN_3DES_KEY");
        string folder = Path.Combine(Path.GetTempPath(), "game-server-tests-" + Guid.NewGuid().ToString("N"));
        server::GameServer s;
        try
        {
            if (_key != null) Environment.SetEnvironmentVariable("CDKEYGEN_3DES_KEY", _key);
            s = new server::GameServer(0, folder);
        }
        finally
        {
            Environment.SetEnvironmentVariable("CDKEYGEN_3DES_KEY", key);
        }
        try
        {
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", "*=127.0.0.1:" + s.port);
            _test(s);
            if (_restarted != null)
            {
                s.Dispose();
                s = new server::GameServer(s.port, folder);
                _restarted(s);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", map);
            s.Dispose();
            Directory.Delete(folder, true);
        }
    }

    // One checked call as the game's callers make it: what WebLoader hands them.
    internal static (WWWFormResult result, string text) Ask(string _head, params string[] _fields)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        for (int i = 0; i + 1 < _fields.Length; i += 2) param[_fields[i]] = _fields[i + 1];
        (WWWFormResult, string)? answer = null;
        WebLoader.Instance.DownLoad(_head, true, param, (r, www, text) => answer = (r, text));
        Until(() => answer != null);
        return answer.Value;
    }

    static ServerRankNode Rank(ServerRankType _type)
    {
        bool done = false;
        RankManager.GetInst().QueryRank(_type, ok => done = ok);
        Until(() => done);
        return RankManager.GetInst().GetServerRank(_type);
    }

    static void Until(Func<bool> _done)
    {
        TestGame.Until(_done);
    }
}
