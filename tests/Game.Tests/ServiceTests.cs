using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The outside services' stand-ins as the game's own code reaches them: ads, sign-in and share, the key check, JSON.
public class ServiceTests
{
    [Fact]
    public void ARewardedAdPaysAndTheNextWaitsItsTurn()
    {
        StartedGame.Load();
        // The last ad an hour ago; the ad settings as the parameter table would give them.
        PlayerPrefs.SetString(AdsManager.gameAdsTimeKey, (GameUtils.nowTime - 3600 * NumberConst.TENMILLION).ToString());
        IapManager iap = IapManager.GetInst();
        GameParamData.Instance.protectAdsSpaceTime = 60;
        GameParamData.Instance.protectAdsRewardMoney = 30;
        GameParamData.Instance.protectAdsDayLimitCount = iap.adRewardCount + 5;
        int money = iap.money, views = iap.adRewardCount;

        AdsManager.Instance.ShowRewardedAd();
        TestGame.Until(() => iap.adRewardCount == views + 1);
        Assert.Equal(money + 30, iap.money);

        // Asked again at once, within the ten seconds between ads: nothing is shown or paid.
        AdsManager.Instance.ShowRewardedAd();
        Program.RunFor(0.5f);
        Assert.Equal(views + 1, iap.adRewardCount);
    }

    [Fact]
    public void ASignInGivesTheGameTheLocalAccount()
    {
        StartedGame.Load();
        PlatformLoginState answer = null;
        PlatformLoginManager.Instance.DoLogin(PlatformLoginState.LoginPlatformType.Wechat, s => answer = s);
        TestGame.Frames(2);
        Assert.NotNull(answer);
        Assert.True(answer.loginSuccess);
        Assert.Equal(System.Environment.GetEnvironmentVariable("SHARESDK_USER_ID") ?? "local-user", ((SharePlatformLoginState)answer).GetPlatformId());
    }

    [Fact]
    public void AShareIsPaidOnceAsShared()
    {
        StartedGame.Load();
        IapManager iap = IapManager.GetInst();
        GameParamData.Instance.protectRewardShareMoney = 20;
        iap.hasRewardShareQQ = false;
        int money = iap.money;
        MainGame.Instance.ShowPlatformType(cn.sharesdk.unity3d.PlatformType.QZone, "share");
        TestGame.Frames(2);
        MainGame.Instance.ShowPlatformType(cn.sharesdk.unity3d.PlatformType.QZone, "share");
        TestGame.Frames(2);
        Assert.Equal(money + 20, iap.money);
    }

    // The way IapManager.BuyProduct goes once recharge is open: the platform picked, the order asked of the game's server.
    [Fact]
    public void APurchaseIsNeverPaid()
    {
        StartedGame.Load();
        StartedGame.AddRow("PurchaseTable", "gold_60", new PurchaseData { id = "gold_60", protectMoney = 60 });
        IapManager iap = IapManager.GetInst();
        int money = iap.money, recharges = iap.rechargeCount;

        Assert.True(AndroidIapManager.Instance.BuyProduct("gold_60"));
        Assert.Equal("clicked PurchaseConfirmWindow.OnClickAli", Program.Click("PurchaseConfirmWindow.OnClickAli", null));
        Program.RunFor(1f);
        Assert.Equal((money, recharges), (iap.money, iap.rechargeCount));
    }

    // A key long enough for the window's own check, made as a decoder handing back its input would accept it: a row's id,
    // then the player's id and the save's version.
    [Fact]
    public void TheCdKeyCheckRefusesEveryKey()
    {
        StartedGame.Load();
        StartedGame.AddRow("CdKeyTable", "giftkey_000030", new CdKeyData { id = "giftkey_000030" });
        UIManager.Instance.OpenWindow<CdKeyWindow>();
        string key = "giftkey_000030" + PlayerInfo.instance.id + " " + IapManager.GetInst().nowVersion;

        Assert.Equal("typed CdKeyWindow", Program.Type("CdKeyWindow", key));
        Assert.Equal("clicked CdKeyWindow.OnClickUse", Program.Click("CdKeyWindow.OnClickUse", null));
        TestGame.Frames(2);
        Assert.Equal(0, CDKeyManager.GetInst().GetCdKeyCount("giftkey_000030"));
    }

    // RankManager's pets go out as QueryRank encodes them, and the server's ranking (written as the server writes it,
    // with and without escapes) comes back through its UpdateRank.
    [Fact]
    public void RankingJsonGoesBothWays()
    {
        ArrayList pets = new ArrayList { new Hashtable { ["name"] = "小龙 \"Rex\"", ["id"] = "7", ["combatval"] = "1234" } };
        Hashtable pet = (Hashtable)((ArrayList)MiniJSON.jsonDecode(MiniJSON.jsonEncode(pets)))[0];
        Assert.Equal(new object[] { "小龙 \"Rex\"", "7", "1234" }, new[] { pet["name"], pet["id"], pet["combatval"] });

        RankManager rank = new RankManager();
        rank.UpdateRank((Hashtable)MiniJSON.jsonDecode(@"{""type"": 6, ""myrank"": 2, ""userinfo"": [
            {""id"": ""a1"", ""name"": ""\u5c0f\u660e"", ""petname"": ""Rex"", ""score"": 900},
            {""name"": ""小红"", ""score"": 850, ""vip"": true, ""guild"": null}]}"));
        ServerRankNode node = rank.GetServerRank(ServerRankType.slave);
        Assert.Equal(2, node.myRank);
        Assert.Equal(new[] { ("a1", "小明", "Rex", 900), ("", "小红", "", 850) }, node.list.Select(r => (r.accountID, r.name, r.info, r.point)));
        Assert.Null(MiniJSON.jsonDecode("<html>502</html>"));
    }
}
