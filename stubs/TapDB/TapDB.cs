// Stand-in for the TapDB analytics SDK: the calls are kept, nothing is sent.
public static class TapDB
{
    public static string appId, channel, gameVersion, userId, userName;

    public static void onStart(string appId, string channel, string gameVersion)
    {
        TapDB.appId = appId;
        TapDB.channel = channel;
        TapDB.gameVersion = gameVersion;
    }

    public static void setUser(string userId)
    {
        TapDB.userId = userId;
    }

    public static void setName(string name)
    {
        userName = name;
    }
}
