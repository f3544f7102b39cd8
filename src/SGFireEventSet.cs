/*
 * Event registry that maps an integer event id to one multicast Action<EventArgs>. Registering
 * adds a handler to the delegate for that id, and unregistering removes it and drops the id once
 * no handlers are left. FireEvent packs up to four values into a generic EventArgs and calls all
 * handlers for the id. GeneratorType overloads cast the enum to int, so enum and int ids share one
 * key space.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 事件系统
/// </summary>
class SGFireEventSet
{
    /// <summary>
    /// 注册 IntEvent 具体实现
    /// </summary>
    public bool RegisterEvent(int _eventType, Action<EventArgs> _args)
    {
        if (eventList.ContainsKey(_eventType))
        {
            // Registration is always accepted, so the same handler added twice runs twice per fire
            // and needs two unregister calls to remove it.
            eventList[_eventType] += _args;
        }
        else
        {
            eventList[_eventType] = _args;
        }
        return true;
    }

    /// <summary>
    /// 注销 IntEvent 具体实现
    /// </summary>
    public bool UnRegisterEvent(int _eventType, Action<EventArgs> _args)
    {
        if (eventList.ContainsKey(_eventType))
        {
            // Returns true whenever the id exists, even if _args was never registered for it.
            eventList[_eventType] -= _args;
            if (eventList[_eventType] == null)
            {
                // The key is removed once no handlers are left, which keeps HasRegisterEvent and
                // FireEventImp's false return accurate.
                eventList.Remove(_eventType);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 注册 EnumEvent 具体实现
    /// </summary>
    public bool RegisterEvent(GeneratorType _eventType, Action<EventArgs> _args)
    {
        // The enum value becomes the int key, so GeneratorType.X and (int)GeneratorType.X refer to
        // the same event.
        return RegisterEvent((int)_eventType, _args);
    }

    /// <summary>
    /// 注销 EnumEvent 具体实现
    /// </summary>
    public bool UnRegisterEvent(GeneratorType _eventType, Action<EventArgs> _args)
    {
        return UnRegisterEvent((int)_eventType, _args);
    }

    /// <summary>
    /// 触发事件
    /// </summary>
    public bool FireEvent(int _eventType)
    {
        // Handlers receive null here, so those that cast with `as` get null and must check for it
        // before use.
        return FireEventImp(_eventType, null);
    }

    public bool FireEvent<T1>(int _eventType, T1 _args1)
    {
        EventArgs<T1> _param = new EventArgs<T1>(_args1);
        return FireEventImp(_eventType, _param);
    }

    public bool FireEvent<T1, T2>(int _eventType, T1 _args1, T2 _args2)
    {
        EventArgs<T1, T2> _param = new EventArgs<T1, T2>(_args1, _args2);
        return FireEventImp(_eventType, _param);
    }

    public bool FireEvent<T1, T2, T3>(int _eventType, T1 _args1, T2 _args2, T3 _args3)
    {
        EventArgs<T1, T2, T3> _param = new EventArgs<T1, T2, T3>(_args1, _args2, _args3);
        return FireEventImp(_eventType, _param);
    }

    public bool FireEvent<T1, T2, T3, T4>(int _eventType, T1 _args1, T2 _args2, T3 _args3, T4 _args4)
    {
        EventArgs<T1, T2, T3, T4> _param = new EventArgs<T1, T2, T3, T4>(_args1, _args2, _args3, _args4);
        return FireEventImp(_eventType, _param);
    }

    /// <summary>
    /// 是否已经注册了某事件
    /// </summary>
    /// <param name="eventId"></param>
    /// <returns></returns>
    public bool HasRegisterEvent(int eventId)
    {
		// True only while at least one handler is registered for the id.
		return eventList.ContainsKey(eventId);
    }

    /// <summary>
    /// 释放事件池
    /// </summary>
    public bool Release()
    {
        eventList.Clear();
        return true;
    }

    /// <summary>
    /// 触发时间实现
    /// </summary>
    /// <param name="_eventType"></param>
    /// <param name="_args"></param>
    /// <returns></returns>
    public bool FireEventImp(int _eventType, EventArgs _args)
    {
        Action<EventArgs> _eventImp = null;
        // Delegates cannot be changed in place, so handlers added or removed during the call do
        // not change who receives the current event. An exception from one handler stops the later
        // ones and passes to the caller.
        if (eventList.TryGetValue(_eventType, out _eventImp))
        {
            if (_eventImp != null)
            {
                _eventImp(_args);
                return true;
            }
        }
        // False means no handler ran for the id.
        return false;
    }

    Dictionary<int, Action<EventArgs>> eventList = new Dictionary<int, Action<EventArgs>>();
}
