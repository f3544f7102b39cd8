// 基本事件广播服接口

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 客户端侦听和派发接口
/// </summary>
internal static class SGRepeater
{
    /// <summary>
    /// Holds one instance per repeater class, keyed by the type's full name.
    /// </summary>
    private static Dictionary<string, SGRepeaterBase> reperters = new Dictionary<string, SGRepeaterBase>();

    /// <summary>
    /// Creates and initialises the repeater only on the first call; later calls for the same type
    /// do nothing.
    /// </summary>
    public static void TuneOn<T>() where T : SGRepeaterBase,new()
    {
        string ctype = typeof(T).FullName;
        if (!reperters.ContainsKey(ctype))
        {
            reperters[ctype] = new T();
            reperters[ctype].Init();
        }
    }

    /// <summary>
    /// Releases the repeater's listeners before dropping it. Unknown types are ignored.
    /// </summary>
    public static void TuneOff<T>()
    {
        string ctype = typeof(T).FullName;
        SGRepeaterBase _value = null;
        if (reperters.TryGetValue(ctype, out _value))
        {
            _value.Release();
            reperters.Remove(ctype);
        }
    }

    /// <summary>
    /// Releases every instance, unregistering their listeners, then drops them.
    /// </summary>
    public static void Release()
    {
        foreach (SGRepeaterBase _value in reperters.Values)
        {
            _value.Release();
        }
        reperters.Clear();
    }
}

/// <summary>
/// 基本事件广播服接口
/// </summary>
public class SGRepeaterBase
{
    protected EventListener listener;

    public virtual void Init()
    {
        listener = new EventListener();
    }

    public virtual void Release()
    {
        // If Init has not run, listener is still null and the unregister step is skipped.
        if (listener != null)
        {
            listener.UnRegisterAll();
        }
    }
}
