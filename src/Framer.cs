/*
 * Counts frames on Unity's Time.frameCount and either flags a single timeout or runs its callback
 * repeatedly. TimerManager ticks it on each pass, removes it once isTimeout is set, calls
 * NotifComplete and returns it to TimerPool. Start must run before Tick because it records the
 * frame where counting begins. ResetData and Putback clear the callback and counters so a pooled
 * instance carries no earlier job.
 */
using UnityEngine;
using System;

public class Framer : ITimer
{
    bool mPause = false;
    public bool pause { get { return mPause; } set { mPause = value; } }

    bool mStop = false;
    public bool stop { get { return mStop; } set { mStop = value; } }

    Action onComplete;
    int frameCount;
    TimeMode timeMode;
    /// <summary>
    /// Frame where counting began; in repeating mode it moves forward each time the callback fires.
    /// </summary>
    int curFrame;

    bool mIsTimeout;
    public bool isTimeout { get { return mIsTimeout; } set { mIsTimeout = value; } }

    long mId;
    public long id {  get {  return mId; } set {  mId = value; } }

    public Framer() { }


    public void ResetData()
    {
        onComplete = null;
        frameCount = 0;
        timeMode = TimeMode.Once;
        curFrame = 0;
        mIsTimeout = false;

        // Clearing stop matters because TimerManager queues any entry whose stop is true for
        // removal on its next pass.
        stop = false;
    }

    public void Putback()
    {
        ResetData();
    }

    public void Start(int _frame, TimeMode _timeMode, Action _onComplete)
    {
        frameCount = _frame;
        onComplete = _onComplete;
        timeMode = _timeMode;
        curFrame = Time.frameCount;
        mIsTimeout = false;
        stop = false;
    }


    public void Start(int _frame, Action _onComplete)
    {
        Start(_frame, TimeMode.Once, _onComplete);
    }

    public void NotifComplete()
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }

    public void Tick()
    {
        if (pause)
        {
            return;
        }

        if (timeMode == TimeMode.Once)
        {
            // Example: started at frame 100 with a count of 3, this first passes at frame 103, and
            // a count of 0 passes on the first Tick. The callback is not run here; TimerManager
            // calls NotifComplete once it sees isTimeout.
            if ((Time.frameCount - curFrame) >= frameCount)
            {
                mIsTimeout = true;
                return;
            }
        }
        else
        {
            // Any mode other than Once repeats. The base resets to the current frame, so the
            // callback fires once every frameCount frames and isTimeout is never set, which keeps
            // the framer registered until it is stopped or removed.
            if ((Time.frameCount - curFrame) >= frameCount)
            {
                curFrame = Time.frameCount;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }

}
