/*
 * Seconds-based counterpart of Framer, ticked by TimerManager and measured on Time.time. In Once
 * mode it sets isTimeout after the set time, so the manager calls NotifComplete and pools it. In
 * any other mode it runs its callback every period and stays registered. Start records the start
 * time and must come before ticking.
 */
using UnityEngine;
using System;

public class Timer : ITimer
{
    bool mPause = false;
    public bool pause { get { return mPause; } set { mPause = value; } }

    bool mStop = false;
    public bool stop { get { return mStop; } set { mStop = value; } }

    Action onComplete;
    float time;
    TimeMode timeMode;
    float curTime;

    bool mIsTimeout;
    public bool isTimeout { get { return mIsTimeout; } set { mIsTimeout = value; } }

    long mId;
    public long id { get { return mId; } set { mId = value; } }

    /// <summary>
    /// Unlike Framer's version, this leaves stop as it is; Start clears it when a pooled timer is
    /// reused.
    /// </summary>
    public void ResetData()
    {
        onComplete = null;
        time = 0f;
        timeMode = TimeMode.Once;
        curTime = 0f;
        mIsTimeout = false;
    }

    public void Putback()
    {
        ResetData();
    }

    public void Start(float _time, TimeMode _timeMode, Action _onComplete)
    {
        time = _time;
        timeMode = _timeMode;
        onComplete = _onComplete;

        curTime = Time.time;

        mIsTimeout = false;

        stop = false;
    }


    public void Start(float _time, Action _onComplete)
    {
        Start(_time, TimeMode.Once, _onComplete);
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

        // A timed-out timer does nothing more, so its callback cannot run a second time before the
        // manager removes it.
        if (isTimeout)
        {
            return;
        }

        if (timeMode == TimeMode.Once)
        {
            if ((Time.time - curTime) >= time)
            {
                curTime = Time.deltaTime;
                mIsTimeout = true;
                return;
            }
        }
        else
        {
            if ((Time.time - curTime) >= time)
            {
                // The base moves to the current time, so any time past the period is dropped. With
                // a 0.5 s period started at 10.0 and a tick at 10.52, the next fire needs 11.02 or
                // later.
                curTime = Time.time;

                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

    }
}
