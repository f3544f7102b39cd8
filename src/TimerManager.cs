/*
 * Keeps every live Timer and Framer in a static dictionary by id and drives them from Tick, which
 * its caller runs repeatedly. While Tick walks the dictionary, timerLock is set and any add or
 * remove is queued in lockAddTimer or lockRemveTimer, because changing a dictionary during
 * enumeration throws. Queued adds join at the start of the next Tick, and queued removals are
 * applied, with pooling through TimerPool, at the end of the current one. Starting under an id
 * that already exists restarts that object instead of creating another.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TimerManager
{
    /// <summary>
    /// Ids from GenerInstanceID start at 1 and are shared by timers and framers.
    /// </summary>
    static long instanceID = 0;
    static Dictionary<long, ITimer> timerList = new Dictionary<long, ITimer>();

    static List<ITimer> lockAddTimer = new List<ITimer>();
    static List<ITimer> lockRemveTimer = new List<ITimer>();
    static bool timerLock = false;

    public static long GenerInstanceID()
    {
        instanceID++;
        return instanceID;
    }

    public static void Removers(long[] ids)
    {
        // Outside a tick pass, drops entries directly, with no pooling; during a pass, queues them
        // as Remover does.
        for (int i = 0; i < ids.Length; i++)
        {
            if (timerLock)
            {
                Remover(ids[i]);
            }
            else if (timerList.ContainsKey(ids[i]))
            {
                timerList.Remove(ids[i]);
            }
        }
    }

    public static void Remover(long _id)
    {
        // During a pass the timer is only queued; the end of Tick removes and pools it.
        if (timerLock)
        {
            ITimer tempTimer = null;
            if (timerList.TryGetValue(_id, out tempTimer))
            {
                if (!lockRemveTimer.Contains(tempTimer))
                {
                    lockRemveTimer.Add(tempTimer);
                }
            }
        }
        else
        {
            ITimer timer = null;
            if (timerList.TryGetValue(_id, out timer))
            {
                // Outside a pass the object goes straight back to the pool and leaves the
                // dictionary.
                TimerPool.ReplacePool(timer);
                timerList.Remove(_id);
            }
        }
    }

    public static void Tick()
    {
        // Timers started during the previous pass, for example from a callback, join here and so
        // first tick one Tick later.
        if (lockAddTimer.Count > 0)
        {
            for (int i = 0; i < lockAddTimer.Count; i++)
            {
                // The indexer replaces an entry with the same id, where Add would throw.
                timerList[lockAddTimer[i].id]=lockAddTimer[i];
            }
            lockAddTimer.Clear();
        }

        if (timerList != null && timerList.Count > 0)
        {
            timerLock = true;

            Dictionary<long, ITimer>.Enumerator itr = timerList.GetEnumerator();
            while(itr.MoveNext())
            {
                // A stopped timer is queued for removal but is still ticked in this pass.
                if (itr.Current.Value.stop)
                {
                    lockRemveTimer.Add(itr.Current.Value);
                }

                itr.Current.Value.Tick();
                if (itr.Current.Value.isTimeout)
                {
                    // The completion callback runs while the lock is held, so any timers it starts
                    // or stops are queued. Restarting the same id from inside the callback takes
                    // it back out of lockRemveTimer, so it stays registered.
                    lockRemveTimer.Add(itr.Current.Value);
                    itr.Current.Value.NotifComplete();
                }
            }
            timerLock = false;
        }

        if (lockRemveTimer.Count > 0)
        {
            for (int i = 0; i < lockRemveTimer.Count; i++)
            {
                // A timer can be queued twice, once for stop and once for timeout; the key check
                // removes and pools it only once.
                if (timerList.ContainsKey(lockRemveTimer[i].id))
                {
                    timerList.Remove(lockRemveTimer[i].id);
                    TimerPool.ReplacePool(lockRemveTimer[i]);
                }       
            }

            lockRemveTimer.Clear();
        }
    }


    /// <summary>
    /// 开启计时器
    /// </summary>
    /// <param name="_id">计时器的唯一id</param>
    /// <param name="_time">计时时长</param>
    /// <param name="_timeMode">计时模式</param>
    /// <param name="_onComplete">回调</param>
    public static long StartTimer(long _id, float _time, TimeMode _timeMode, Action _onComplete)
    {
        ITimer tempTimer = null;
        if (!timerList.TryGetValue(_id, out tempTimer))
        {
            tempTimer = TimerPool.GetTimer();
            tempTimer.id = _id;
            // During a pass the new timer only waits in lockAddTimer; Start still runs now, so its
            // time is counted from this call.
            if (timerLock)
            {
                lockAddTimer.Add(tempTimer);
            }
            else
            {
                timerList[_id] = tempTimer;
            }
            (tempTimer as Timer).Start(_time, _timeMode, _onComplete);
        }
        else
        {
            // Takes the timer out of pending removal so a restart during a pass keeps it alive;
            // Start then overwrites its time, mode and callback.
            lockRemveTimer.RemoveAll(t => t == tempTimer);
            (tempTimer as Timer).Start(_time, _timeMode, _onComplete);
        }

        return _id;
    }


    /// <summary>
    /// Generates a fresh id; the returned id can be passed to Remover to cancel.
    /// </summary>
    public static long StartTimer(float _time, TimeMode _timeMode, Action _onComplete)
    {
        long id = GenerInstanceID();
        return StartTimer(id, _time, _timeMode, _onComplete);
    }

    /// <summary>
    /// 开启Frame计时器
    /// </summary>
    /// <param name="_id">计时器的唯一id</param>
    /// <param name="_frameCount">计时帧数</param>
    /// <param name="_timeMode">计时模式</param>
    /// <param name="_onComplete">回调</param>
    public static long StartFramer(long _id, int _frameCount, TimeMode _timeMode, Action _onComplete)
    {
        ITimer tempTimer = null;
        if (!timerList.TryGetValue(_id, out tempTimer))
        {
            tempTimer = TimerPool.GetFramer();
            tempTimer.id = _id;
            if (timerLock)
            {
                lockAddTimer.Add(tempTimer);
            }
            else
            {
                timerList[_id] = tempTimer;
            }
            (tempTimer as Framer).Start(_frameCount, _timeMode, _onComplete);
        }
        else
        {
            lockRemveTimer.RemoveAll(t => t == tempTimer);
            (tempTimer as Framer).Start(_frameCount, _timeMode, _onComplete);
        }

        return _id;
    }

    /// <summary>
    /// Generates a fresh id for a frame-counting timer and returns it for later removal.
    /// </summary>
    public static long StartFramer(int _frameCount, TimeMode _timeMode, Action _onComplete)
    {
        long id = GenerInstanceID();
        return StartFramer(id, _frameCount, _timeMode, _onComplete);
    }
}
