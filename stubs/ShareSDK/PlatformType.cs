// Stand-in for ShareSDK's Unity plugin (cn.sharesdk.unity3d): the platforms the game names, and the answer states.
namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        Unknown = 0,
        QZone = 6,
        Facebook = 10,
        Mail = 18,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24,
        Line = 42,
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }
}
