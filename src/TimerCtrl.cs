/*
 * Records the id of every timer and framer it starts through TimerManager, so that one StopAll
 * call removes them all together. Calls that pass their own id reuse or restart that id in the
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TimerCtrl
{
    /// <summary>
    /// Ids are never taken out, so a finished timer's id stays listed. Passing it to StopAll again
    /// finds no entry in the manager and does nothing.
    /// </summary>
    List<long> removeId = new List<long>();
    public void StartTimer(float _time, TimeMode _timeMode, Action _onComplete)
    {
        long id = TimerManager.GenerInstanceID();
        removeId.Add(id);
        // The wrapper skips a null callback, so callers may pass null.
        TimerManager.StartTimer(id, _time, _timeMode, () =>
        {
            if (_onComplete != null)
            {
                _onComplete();
            }
        });
    }

    public void StartTimer(long _id, float _time, TimeMode _timeMode, Action _onComplete)
    {
        // The Contains check keeps a reused id from being listed twice.
        if (!removeId.Contains(_id))
        {
            removeId.Add(_id);
        }
        TimerManager.StartTimer(_id, _time, _timeMode, () =>
        {
            if (_onComplete != null)
            {
                _onComplete();
            }
        });
    }

    public void StartFramer(int _frameCount, TimeMode _timeMode, Action _onComplete)
    {
        long id = TimerManager.GenerInstanceID();
        removeId.Add(id);
        TimerManager.StartFramer(id, _frameCount, _timeMode, () =>
        {
            if (_onComplete != null)
            {
                _onComplete();
            }
        });
    }

    public void StartFramer(long _id, int _frameCount, TimeMode _timeMode, Action _onComplete)
    {
        if (!removeId.Contains(_id))
        {
            removeId.Add(_id);
        }
        TimerManager.StartFramer(_id, _frameCount, _timeMode, () =>
        {
            if (_onComplete != null)
            {
                _onComplete();
            }
        });
    }

    public void StopAll()
    {
        // Removers skips the pool outside a tick pass; during one the ids are queued as Remover does.
        TimerManager.Removers(removeId.ToArray());
    }
}
