/*
 * Routes game events through one shared SGFireEventSet. The static EventGenerator fires events
 * keyed by the int value of GeneratorType. Every EventListener binds to that same set, registers
 * Action<EventArgs> handlers and remembers them, so UnRegisterAll can detach them as a group. The
 * generic EventArgs subclasses carry one to four values through those System.EventArgs handlers,
 * which must cast back to read them. PropertyValueParam carries a new and an old value of one
 * numeric kind, plus their difference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


static class EventGenerator
{
    /// <summary>
    /// Created once by the static initializer and not reassigned in this class; BindGenerator hands
    /// out this same object, so FireEvent calls and all listeners meet on it.
    /// </summary>
    static SGFireEventSet fireEvent = new SGFireEventSet();
    /// <summary>
    /// 触发无参事件
    /// </summary>
    /// <param name="_eventType"></param>
    public static bool FireEvent(GeneratorType _eventType)
    {
        // Each overload casts the enum to int before forwarding, so handlers are matched on that
        // integer key; two GeneratorType members with the same numeric value would reach the same
        // handlers.
        return fireEvent.FireEvent((int)_eventType);
    }

    /// <summary>
    /// 触发单参事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <param name="_eventType"></param>
    /// <param name="_args1"></param>
    public static bool FireEvent<T1>(GeneratorType _eventType, T1 _args1)
    {
        return fireEvent.FireEvent<T1>((int)_eventType, _args1);
    }

    /// <summary>
    /// 触发双参事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <param name="_eventType"></param>
    /// <param name="_args1"></param>
    /// <param name="_args2"></param>
    public static bool FireEvent<T1, T2>(GeneratorType _eventType, T1 _args1, T2 _args2)
    {
        return fireEvent.FireEvent<T1, T2>((int)_eventType, _args1, _args2);
    }

    public static bool FireEvent<T1, T2, T3>(GeneratorType _eventType, T1 _args1, T2 _args2, T3 _args3)
    {
        return fireEvent.FireEvent<T1, T2, T3>((int)_eventType, _args1, _args2, _args3);
    }

    /// <summary>
    /// _args3 and _args4 have defaults, but C# cannot infer T3 or T4 from omitted arguments, so a
    /// shorter call must spell out all four type arguments.
    /// </summary>
    public static bool FireEvent<T1, T2, T3, T4>(GeneratorType _eventType, T1 _args1, T2 _args2, T3 _args3 = default(T3), T4 _args4 = default(T4))
    {
        return fireEvent.FireEvent<T1, T2, T3, T4>((int)_eventType, _args1, _args2, _args3, _args4);
    }

    /// <summary>
    /// Chosen only when the argument's static type is exactly EventArgs; for a subclass such as
    /// EventArgs&lt;int&gt;, overload resolution prefers FireEvent&lt;T1&gt; with T1 inferred as
    /// that subclass.
    /// </summary>
    public static bool FireEvent(GeneratorType _eventType, EventArgs _args)
    {
        return fireEvent.FireEvent<EventArgs>((int)_eventType, _args);
    }

    public static bool HasRegisterEvent(GeneratorType _eventType)
    {
        // The answer covers registrations made by every EventListener, since they all share this
        // set.
        return fireEvent.HasRegisterEvent((int)_eventType);
    }
    public static SGFireEventSet BindGenerator()
    {
        // EventListener's constructor calls this, which is how every listener ends up on the set
        // FireEvent uses.
        return fireEvent;
    }
    public static bool Release()
    {
        // Forwards to the set; the static field stays assigned, so listeners created later still
        // bind to the same object.
        return fireEvent.Release();
    }
}


/// <summary>
/// 继承了MonoBehavior的类请不要用EventGenerator去注册,否则会造成事件泛型的不确定性，通过FireEvent触发的事件不会在这些类里回调
/// </summary>
public class EventListener
{

    /// <summary>
    /// Assigned in the constructor; while it is null, register and unregister calls do nothing.
    /// </summary>
    SGFireEventSet fireEvent;
    /// <summary>
    /// This listener's own registrations in call order, duplicates kept; UnRegisterAll replays it
    /// against the shared set.
    /// </summary>
    List<KeyValuePair<GeneratorType, Action<EventArgs>>> registerInfo =
        new List<KeyValuePair<GeneratorType, Action<EventArgs>>>();
    /// <summary>
    /// 初始化
    /// </summary>
    public EventListener()
    {
        fireEvent = EventGenerator.BindGenerator();
    }

    /// <summary>
    /// 注册事件
    /// </summary>
    /// <param name="_eventType"></param>
    /// <param name="_args"></param>
    public void RegisterEvent(GeneratorType _eventType, Action<EventArgs> _args)
    {
        if (fireEvent != null)
        {
            fireEvent.RegisterEvent((int)_eventType, _args);
            // Registering the same type and delegate twice adds two records, and UnRegisterAll
            // then unregisters that pair twice.
            registerInfo.Add(new KeyValuePair<GeneratorType, Action<EventArgs>>(_eventType, _args));
        }
    }

    /// <summary>
    /// 取消所有事件绑定
    /// </summary>
    public void UnRegisterAll()
    {
        if (fireEvent != null)
        {
            for (int i = 0; i < registerInfo.Count; i++)
            {
                fireEvent.UnRegisterEvent((int)registerInfo[i].Key, registerInfo[i].Value);
            }
        }
        // Cleared even when fireEvent is null, so the record is always empty afterwards.
        registerInfo.Clear();
    }

    /// <summary>
    /// 取消事件绑定
    /// </summary>
    /// <param name="_eventType"></param>
    /// <param name="_args"></param>
    public void UnRegister(GeneratorType _eventType, Action<EventArgs> _args)
    {
        if (fireEvent != null)
        {
            fireEvent.UnRegisterEvent((int)_eventType, _args);
            // Matches both the event type and delegate equality and removes only the first match,
            // so a pair registered twice leaves one record behind; FindIndex gives -1 when nothing
            // matches.
            int index = registerInfo.FindIndex(info => info.Key.Equals(_eventType) && _args.Equals(info.Value));
            if (index >= 0 && registerInfo.Count > 0)
            {
                registerInfo.RemoveAt(index);
            }
        }
    }

}

//自定义参数个数
public class EventArgs<T1> : EventArgs
{
    /// <summary>
    /// The value is stored once and exposed through a getter only, so handlers cannot reassign it.
    /// </summary>
    public EventArgs(T1 _param1)
    {
        param1_ = _param1;
    }
    T1 param1_;
    public T1 param1
    {
        get { return param1_; }
    }
}

/// <summary>
/// Handlers that receive System.EventArgs must cast to the exact type arguments; EventArgs&lt;int,
/// string&gt; and EventArgs&lt;int, object&gt; are unrelated types.
/// </summary>
public class EventArgs<T1, T2> : EventArgs
{
    public EventArgs(T1 _param1, T2 _param2)
    {
        param1_ = _param1;
        param2_ = _param2;
    }
    T1 param1_;
    T2 param2_;
    public T1 param1
    {
        get { return param1_; }
    }
    public T2 param2
    {
        get { return param2_; }
    }
}

/// <summary>
/// Same pattern with three values, all set by the constructor and read back through getters.
/// </summary>
public class EventArgs<T1, T2, T3> : EventArgs
{
    public EventArgs(T1 _param1, T2 _param2, T3 _param3)
    {
        param1_ = _param1;
        param2_ = _param2;
        param3_ = _param3;
    }
    T1 param1_;
    T2 param2_;
    T3 param3_;
    public T1 param1
    {
        get { return param1_; }
    }
    public T2 param2
    {
        get { return param2_; }
    }
    public T3 param3
    {
        get { return param3_; }
    }
}

/// <summary>
/// Same pattern with four values; the type arguments must match the ones the firing side used.
/// </summary>
public class EventArgs<T1, T2, T3, T4> : EventArgs
{
    public EventArgs(T1 _param1, T2 _param2, T3 _param3, T4 _param4)
    {
        param1_ = _param1;
        param2_ = _param2;
        param3_ = _param3;
        param4_ = _param4;
    }
    T1 param1_;
    T2 param2_;
    T3 param3_;
    T4 param4_;
    public T1 param1
    {
        get { return param1_; }
    }
    public T2 param2
    {
        get { return param2_; }
    }
    public T3 param3
    {
        get { return param3_; }
    }
    public T4 param4
    {
        get { return param4_; }
    }
}

/// <summary>
/// Each constructor fills exactly one new/old pair and leaves the others null; propertyName and
/// propertyType are public fields the caller sets after construction.
/// </summary>
public class PropertyValueParam
{
    public PropertyName propertyName;
    public PropertyType propertyType;
    Nullable<int> ivalue;
    Nullable<int> iold;
    Nullable<float> fvalue;
    Nullable<float> fold;
    Nullable<long> lvalue;
    Nullable<long> lold;
    Nullable<double> dvalue;
    Nullable<double> dold;
    public PropertyValueParam(int _ivalue, int _iold)
    {
        ivalue = _ivalue;
        iold = _iold;
    }
    /// <summary>
    /// With no long constructor, passing two long values resolves to this float overload under C#
    /// conversion rules, and they must then be read through floatValue and floatOld.
    /// </summary>
    public PropertyValueParam(float _fvalue, float _fold)
    {
        fvalue = _fvalue;
        fold = _fold;
    }
    public PropertyValueParam(double _dvalue, double _dold)
    {
        dvalue = _dvalue;
        dold = _dold;
    }
    /// <summary>
    /// Reading a pair that the constructor did not set calls Nullable.Value on an empty value and
    /// throws InvalidOperationException.
    /// </summary>
    public int intValue
    {
        get { return ivalue.Value; }
    }
    public int intOld
    {
        get { return iold.Value; }
    }
    public int intdelta
    {
        // New minus old: ivalue 120 with iold 100 gives 20, and a drop from 100 to 80 gives -20.
        get { return ivalue.Value - iold.Value; }
    }
    public float floatValue
    {
        get { return fvalue.Value; }
    }
    public float floatOld
    {
        get { return fold.Value; }
    }
    public float floatdelta
    {
        // Same order as intdelta: 2.5 after 4.0 gives -1.5.
        get { return fvalue.Value - fold.Value; }
    }

    public double doubleValue
    {
        // Usable only after the double constructor has run.
        get { return dvalue.Value; }
    }
    public double doubleOld
    {
        get { return dold.Value; }
    }
    public double doubledelta
    {
        get { return dvalue.Value - dold.Value; }
    }

    public long longValue
    {
        get { return lvalue.Value; }
    }
    public long longOld
    {
        get { return lold.Value; }
    }
    public long longdelta
    {
        get { return lvalue.Value - lold.Value; }
    }
}
