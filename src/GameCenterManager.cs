using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game Center 排行榜与成就上报。记录已上报的最高分与成就进度，只上报更高的值；
/// 上报到平台只在 iOS 上进行（Social），其他平台只记录。
/// </summary>
public class GameCenterManager : GameDataBase
{
    private static GameCenterManager Instance;

    public static GameCenterManager GetInst()
    {
        return Instance;
    }

    protected Dictionary<GameCenterRank, long> mDicScore = new Dictionary<GameCenterRank, long>();
    protected Dictionary<string, double> mDicProgress = new Dictionary<string, double>();

    public override void Init()
    {
        Instance = this;
#if UNITY_IOS
        Social.localUser.Authenticate((bool _success) => { });
#endif
    }

    public override void Clear()
    {
        mDicScore.Clear();
        mDicProgress.Clear();
    }

    protected long GetScore(GameCenterRank _rank)
    {
        long score;
        mDicScore.TryGetValue(_rank, out score);
        return score;
    }

    protected double GetProgress(string _achievementID)
    {
        double progress;
        mDicProgress.TryGetValue(_achievementID, out progress);
        return progress;
    }

    /// <summary>
    /// The leaderboard id is the rank's name.
    /// </summary>
    public void ReportScore(GameCenterRank _rank, long _score)
    {
        if (_score <= GetScore(_rank))
            return;
        mDicScore[_rank] = _score;
#if UNITY_IOS
        if (Social.localUser.authenticated)
            Social.ReportScore(_score, _rank.ToString(), (bool _success) => { });
#endif
    }

    /// <summary>
    /// _progress is a percentage, 100 meaning done.
    /// </summary>
    public void ReportProgress(string _achievementID, double _progress)
    {
        if (_progress <= GetProgress(_achievementID))
            return;
        mDicProgress[_achievementID] = _progress;
#if UNITY_IOS
        if (Social.localUser.authenticated)
            Social.ReportProgress(_achievementID, _progress, (bool _success) => { });
#endif
    }
}
