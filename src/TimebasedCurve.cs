using UnityEngine;

/// <summary>
/// 按时间播放 data 描述的曲线：Start 后每次 Step 按 Time.time 取进度并返回曲线值，
/// 到时长时返回终值并停止播放。
/// </summary>
public class TimebasedCurve
{
    public TimebasedCurveInfo data;

    float mStartTime;
    float mDuration;
    float mElapsed;
    bool mReverse;
    bool mStarted;
    bool mPlaying;

    /// <summary>
    /// _reverse plays the curve from its end back to its start.
    /// </summary>
    public void Start(bool _reverse, float _duration)
    {
        mReverse = _reverse;
        mDuration = _duration;
        mStartTime = Time.time;
        mElapsed = 0f;
        mStarted = true;
        mPlaying = true;
    }

    public bool IsPlaying()
    {
        return mPlaying;
    }

    // 已播放到时长（在最后一次 Step 之后为真）
    public bool IsTimeUp()
    {
        return mStarted && mElapsed >= mDuration;
    }

    public float Step()
    {
        mElapsed = Time.time - mStartTime;
        float t = mDuration > 0f ? Mathf.Clamp01(mElapsed / mDuration) : 1f;
        if (mElapsed >= mDuration)
        {
            mElapsed = mDuration;
            mPlaying = false;
        }
        return data.Sample(mReverse ? 1f - t : t);
    }
}
