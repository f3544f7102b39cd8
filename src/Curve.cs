/*
 * Runs per-frame tweens: each public StartCurve overload wraps a from/to pair of Vector3, float or
 * Color in a closure that lerps by a progress value, then hands it to one of two private
 * StartCurve methods. Those methods register a pooled CurveValueInfo under a long id. Tick must be
 * called once per frame: it moves in curves queued during the last loop, steps every live curve,
 * then removes stopped, orphaned and finished curves. End callbacks run only for finished curves.
 * While Tick loops, curveLock sends adds and removals to side lists so curveList isn't changed
 * under its enumerator. CurveCtrl groups ids so they can be stopped together.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// 简单缓动控件
/// </summary>
public class Curve
{
    /// <summary>
    /// Counter behind GenerInstanceID; it is incremented before it is returned, so the first id is
    /// 1. Curve and CurveCtrl both draw from it, and callers passing their own ids share the same
    /// id space, so an explicit id equal to a generated one restarts that curve instead of adding a
    /// new one.
    /// </summary>
    private static long instanceID = 0;
    public static long GenerInstanceID()
    {
        instanceID++;
        return instanceID;
    }

    /// <summary>
    /// Live curves by id. While curveLock is set, new and removed curves go to the lists below
    /// instead of this dictionary.
    /// </summary>
    static Dictionary<long, CurveValueInfo> curveList = new Dictionary<long, CurveValueInfo>();
    /// <summary>
    /// Curves created during Tick's loop; the next Tick moves them into curveList before looping,
    /// so they first step one frame later.
    /// </summary>
    static List<CurveValueInfo> lockAddCurve = new List<CurveValueInfo>();
    /// <summary>
    /// Curves to drop without their end callback: filled by Tick for stopped or orphaned curves and
    /// by RemoverCurve during the loop, emptied at the end of each Tick.
    /// </summary>
    static List<CurveValueInfo> lockRemveCurve = new List<CurveValueInfo>();
    /// <summary>
    /// Curves whose time ran out in this Tick; their end callback runs after they leave curveList.
    /// </summary>
    static List<CurveValueInfo> lockRemveCurveAndNotif = new List<CurveValueInfo>();
    static bool curveLock = false;

    static Dictionary<long, CurveValueInfo>.Enumerator var;
    /// <summary>
    /// Counts only curves in curveList; ones still waiting in lockAddCurve are not included.
    /// </summary>
    public static int nowCurveCount { get { return curveList.Count; } }


    /// <summary>
    /// The overloads below share one pattern: the value is Vector3.Lerp(from, to, v), where v comes
    /// from the private StartCurve and Unity clamps it to 0..1. Overloads taking a curve name pass
    /// Ease.Type.Linear, but ResetValue applies the type only when the name is empty, so the named
    /// asset decides the shape. A null notify still runs the curve, so endnotify and timing work on
    /// their own.
    /// </summary>
    public static void StartCurve(long _id, string _curveName, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(_id, _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Vector3.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(long _id, Ease.Type _type, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(_id, "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Vector3.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    /// <summary>
    /// Binds the curve to _go: Tick drops it silently, without endnotify, once _go is destroyed or
    /// its own active flag is off. The binding is set only when _id is not already live; restarting
    /// a live id keeps whatever binding it had.
    /// </summary>
    public static void StartCurve(GameObject _go, long _id, string _curveName, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {
        StartCurve(_go, _id, _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Vector3.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject _go, long _id, Ease.Type _type, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(_go, _id, "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Vector3.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    /// <summary>
    /// Takes a fresh id, so each call adds a new curve; the id is not returned to the caller.
    /// </summary>
    public static void StartCurve(string _curveName, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(GenerInstanceID(), _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Vector3.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(Ease.Type _type, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(GenerInstanceID(), "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Vector3.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject go, string _curveName, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = GenerInstanceID();
        StartCurve(go, _id, _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Vector3.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject go, Ease.Type _type, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = GenerInstanceID();
        StartCurve(go, _id, "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Vector3.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }


    #region Action<float>
    /// <summary>
    /// Float versions of the overloads above; Mathf.Lerp also clamps v, so from 10 and to 20 at v
    /// 0.25 give 12.5.
    /// </summary>
    public static void StartCurve(long _id, string _curveName, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(_id, _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Mathf.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(long _id, Ease.Type _type, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(_id, "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Mathf.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject _go, long _id, string _curveName, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {
        StartCurve(_go, _id, _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Mathf.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject _go, long _id, Ease.Type _type, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(_go, _id, "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Mathf.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(string _curveName, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(GenerInstanceID(), _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Mathf.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(Ease.Type _type, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(GenerInstanceID(), "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Mathf.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject _go, string _curveName, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = GenerInstanceID();
        StartCurve(_go, _id, _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Mathf.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject _go, Ease.Type _type, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = GenerInstanceID();
        StartCurve(_go, _id, "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Mathf.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }
    #endregion

    #region color
    /// <summary>
    /// Color versions; Color.Lerp blends each channel, alpha included, so (1,0,0,1) to (0,0,1,0) at
    /// v 0.5 gives (0.5,0,0.5,0.5).
    /// </summary>
    public static void StartCurve(long _id, string _curveName, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(_id, _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Color.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(long _id, Ease.Type _type, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(_id, "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Color.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject _go, long _id, string _curveName, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {
        StartCurve(_go, _id, _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Color.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject _go, long _id, Ease.Type _type, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(_go, _id, "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Color.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(string _curveName, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(GenerInstanceID(), _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Color.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(Ease.Type _type, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {

        StartCurve(GenerInstanceID(), "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Color.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject _go, string _curveName, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = GenerInstanceID();
        StartCurve(_go, _id, _curveName, Ease.Type.Linear, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Color.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }

    public static void StartCurve(GameObject _go, Ease.Type _type, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = GenerInstanceID();
        StartCurve(_go, _id, "", _type, duration, (v) =>
        {
            if (notify != null)
            {
                notify(Color.Lerp(from, to, v));
            }
        }, endnotify, _delay);
    }
    #endregion

    /// <summary>
    /// Registers or restarts the curve for _id. A new id takes a CurveValueInfo from CurvePool and
    /// either stores it in curveList or, during Tick's loop, queues it in lockAddCurve. An id
    /// already in curveList reuses its entry: the entry is taken out of lockRemveCurve, so a
    /// removal queued earlier this frame doesn't drop the restarted curve, and StartCurve replaces
    /// its callbacks, timing and curve data.
    /// </summary>
    private static void StartCurve(long _id, string _curveName, Ease.Type _type, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {
        CurveValueInfo curveValueInfo = null;
        if (!curveList.TryGetValue(_id, out curveValueInfo))
        {
            curveValueInfo = CurvePool.GetCurveValueInfo();
            // The id must be set before queuing, because Tick files lockAddCurve entries under
            // this field.
            curveValueInfo.id = _id;
            if (curveLock)
                lockAddCurve.Add(curveValueInfo);
            else
                curveList[_id] = curveValueInfo;
            curveValueInfo.StartCurve(_curveName, _type, duration, notify, endnotify, _delay);
        }
        else
        {
            lockRemveCurve.Remove(curveValueInfo);
            curveValueInfo.StartCurve(_curveName, _type, duration, notify, endnotify, _delay);
        }
    }

    private static void StartCurve(GameObject _go, long _id, string _curveName, Ease.Type _type, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {
        CurveValueInfo curveValueInfo = null;
        if (!curveList.TryGetValue(_id, out curveValueInfo))
        {
            curveValueInfo = CurvePool.GetCurveValueInfo();
            curveValueInfo.id = _id;
            // hasGameObj, not go alone, tells Tick to check the object; a null _go here means the
            // curve is dropped on its first Tick.
            curveValueInfo.hasGameObj = true;
            curveValueInfo.go = _go;
            if (curveLock)
                lockAddCurve.Add(curveValueInfo);
            else
                curveList[_id] = curveValueInfo;
            curveValueInfo.StartCurve(_curveName, _type, duration, notify, endnotify, _delay);
        }
        else
        {
            lockRemveCurve.Remove(curveValueInfo);
            curveValueInfo.StartCurve(_curveName, _type, duration, notify, endnotify, _delay);
        }
    }


    /// <summary>
    /// Remove a specified curve.
    /// </summary>
    public static void RemoverCurve(long _id)
    {
        // During Tick's loop the entry is only queued, once, and it is dropped at the end of that
        // Tick; otherwise it is pooled and removed at once. In both cases no end callback runs,
        // and an unknown id does nothing.
        if (curveLock)
        {
            CurveValueInfo c = null;
            if (curveList.TryGetValue(_id, out c) && !lockRemveCurve.Contains(c))
            {
                lockRemveCurve.Add(c);
            }
        }
        else
        {
            CurveValueInfo c = null;
            if (curveList.TryGetValue(_id, out c))
            {
                // ReplacePool resets the entry's id to 0, but the removal below goes by _id, so it
                // still finds the key.
                CurvePool.ReplacePool(c);
                curveList.Remove(_id);
            }
        }
    }

    /// <summary>
    /// remove some curves
    /// </summary>
    /// <param name="ids"></param>
    public static void RemoverCurve(List<long> ids)
    {
        // Each id is handled as above; ids that are not live are skipped, and the list itself is
        // not changed.
        for (int i = 0; i < ids.Count; i++)
        {
            RemoverCurve(ids[i]);
        }
    }

    /// <summary>
    /// Call once per frame. The order matters: pending adds are moved in first so they step now,
    /// and the loop runs with curveLock set. Silent removals run before notifying ones, so a curve
    /// queued in both lists is dropped without its end callback. A curve is queued for notification
    /// on the frame IsTimeUp first reports true, and its endnotify runs at the end of that same
    /// Tick.
    /// </summary>
    public static void Tick()
    {
        if (lockAddCurve.Count > 0)
        {
            for (int i = 0; i < lockAddCurve.Count; i++)
            {
                curveList[lockAddCurve[i].id] = lockAddCurve[i];
            }
            lockAddCurve.Clear();
        }
        if (curveList != null && curveList.Count > 0)
        {
            var = curveList.GetEnumerator();
            // Set before the first MoveNext. A notify callback that starts or removes a curve
            // mid-loop would otherwise change curveList, and the enumerator would throw on the
            // next MoveNext.
            curveLock = true;
            while (var.MoveNext())
            {
                // stop is a public flag; a stopped curve is dropped without a step and without
                // endnotify.
                if (var.Current.Value.stop)
                {
                    lockRemveCurve.Add(var.Current.Value);
                    continue;
                }

                if (var.Current.Value.hasGameObj)
                {
                    // Unity's == null is true for a destroyed GameObject. activeSelf reads only
                    // the object's own flag, so an object hidden by an inactive parent keeps its
                    // curve running.
                    if (var.Current.Value.go == null || !var.Current.Value.go.activeSelf)
                    {
                        lockRemveCurve.Add(var.Current.Value);
                        continue;
                    }
                }

                // Step's return value is not used; completion is judged by IsTimeUp after this
                // frame's step has delivered its value.
                var.Current.Value.Step();
                if (var.Current.Value.IsTimeUp())
                    lockRemveCurveAndNotif.Add(var.Current.Value);
            }
            // Cleared after the loop, so curves started by callbacks in the removal passes below
            // go straight into curveList.
            curveLock = false;
        }

        if (lockRemveCurve.Count > 0)
        {
            for (int i = 0; i < lockRemveCurve.Count; i++)
            {
                if (curveList.ContainsKey(lockRemveCurve[i].id))
                {
                    curveList.Remove(lockRemveCurve[i].id);
                    CurvePool.ReplacePool(lockRemveCurve[i]);
                }
            }
            lockRemveCurve.Clear();
        }

        if (lockRemveCurveAndNotif.Count > 0)
        {
            for (int i = 0; i < lockRemveCurveAndNotif.Count; i++)
            {
                if (curveList.ContainsKey(lockRemveCurveAndNotif[i].id))
                {
                    // The entry leaves curveList before NodifEnd, so an endnotify that starts a
                    // curve with the same id adds a new entry. NodifEnd must come before
                    // ReplacePool, because ResetData clears the end callback.
                    CurveValueInfo c = curveList[lockRemveCurveAndNotif[i].id];
                    curveList.Remove(lockRemveCurveAndNotif[i].id);
                    c.NodifEnd();
                    CurvePool.ReplacePool(lockRemveCurveAndNotif[i]);
                }
            }
            lockRemveCurveAndNotif.Clear();
        }
    }
}

/// <summary>
/// State of one running curve: callbacks, delay, pooled curve data and the optional GameObject
/// binding. Instances are recycled through CurvePool, so ResetData must clear every field that a
/// new use relies on.
/// </summary>
public class CurveValueInfo
{
    float delay=0;

    /// <summary>
    /// Name the curve data was taken under; RevertCurve returns the data to the queue for this
    /// name.
    /// </summary>
    string mCurveName;

    TimebasedCurve mCurve;

    /// <summary>
    /// Needs mCurve, which StartCurve sets and ResetData clears.
    /// </summary>
    public bool IsTimeUp()
    {
        return mCurve.IsTimeUp();
    }
    Action<float> floatAnimationDelegate;

    Action endAnimationDelegate;

    bool start;

    /// <summary>
    /// Time.time when StartCurve ran; used only as the starting point for the delay.
    /// </summary>
    float curTime;

    float duration;

    /// <summary>
    /// Public; Tick drops a curve with this flag set, without its end callback. StartCurve clears
    /// it.
    /// </summary>
    public bool stop;

    public GameObject go = null;

    public bool hasGameObj = false;
    public long id;
    /// <summary>
    /// Called by CurvePool.ReplacePool. Returns the curve data to its pool first, then clears
    /// callbacks, timing, id and the GameObject binding.
    /// </summary>
    public void ResetData()
    {
        delay = 0;
        RevertCurve();
        floatAnimationDelegate = null;

        endAnimationDelegate = null;

        start = false;

        curTime = 0;

        duration = 0;

        stop = false;
        id = 0;
        go = null;
        hasGameObj = false;


    }

    /// <summary>
    /// Re-arms this entry for a new run. The earlier run's callbacks and curve data are replaced,
    /// so restarting an id never calls the old endnotify.
    /// </summary>
    public void StartCurve(string _curveName, Ease.Type _type, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {
        this.floatAnimationDelegate = notify;
        this.delay = _delay;
        this.stop = false;
        ResetValue(_curveName, _type, duration, endnotify);
    }


    private void ResetValue(string _curveName, Ease.Type _type, float _duration, Action endnotify)
    {
        // Old data goes back to its queue before new data is taken, so a restart with the same
        // name can get the same asset back.
        RevertCurve();
        mCurve = new TimebasedCurve();
        mCurveName = _curveName;
        mCurve.data = CurvePool.GetTimebasedCurve(_curveName);
        // Only unnamed curves are switched to ease mode; a named asset keeps its own settings, and
        // _type is ignored for it.
        if (string.IsNullOrEmpty(_curveName))
        {
            mCurve.data.easeCurveType = _type;
            mCurve.data.useEaseCurve = true;
        }
        // The delay counts from here; for example, StartCurve at Time.time 10 with _delay 0.5 lets
        // Step start the curve on the first frame at or after 10.5.
        curTime = Time.time;
        duration = _duration;
        endAnimationDelegate = endnotify;
        start = false;
    }

    private void RevertCurve()
    {
        // The bool test on data is Unity's object check, false for null or a destroyed asset, so
        // missing data is not queued.
        if (mCurve != null && mCurve.data)
        {
            CurvePool.ReplaceTimebasedCurve(mCurveName, mCurve.data);
            mCurve.data = null;
            mCurve = null;
        }
    }

    public void NodifEnd()
    {
        if (this.endAnimationDelegate != null)
            this.endAnimationDelegate();
    }

    /// <summary>
    /// Advances one frame and returns true only on the frame the curve stops playing. The first
    /// call after the delay starts mCurve with the stored duration and also steps it. Each step's
    /// value goes to floatAnimationDelegate, which is the lerp closure built in Curve.
    /// </summary>
    public bool Step()
    {
        if (!start)
        {
            // Until the delay ends nothing is delivered, so the target keeps the value it had.
            if ((Time.time - curTime) < delay)
            {
                return false;
            }
            start = true;
            mCurve.Start(false, duration);
        }

        if (stop)
            return false;

        if (!mCurve.IsTimeUp() && mCurve.IsPlaying())
        {
            var value = mCurve.Step();
            if (this.floatAnimationDelegate != null)
                this.floatAnimationDelegate(value);
            if (!mCurve.IsPlaying())
            {
                return true;
            }


        }
        return false;
    }
}

/// <summary>
/// Groups curves started through one instance so StopAll can remove them together.
/// </summary>
public class CurveCtrl
{
    /// <summary>
    /// Ids started here and not yet finished; an id leaves when its wrapped end callback runs or
    /// when StopAll runs.
    /// </summary>
    List<long> allid = new List<long>();
    public void StartCurve(long _id, string _curveName, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {
        // The Contains check keeps a restarted explicit id from being listed twice.
        if (!allid.Contains(_id))
            allid.Add(_id);
        // The wrapper drops the id before calling endnotify, so an endnotify that restarts the
        // same id through this instance lists it again.
        Curve.StartCurve(_id, _curveName, from, to, duration, notify, () =>
         {
             allid.Remove(_id);
             if (endnotify != null)
                 endnotify();
         }, _delay);
    }

    public void StartCurve(long _id, Ease.Type _type, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {
        if (!allid.Contains(_id))
            allid.Add(_id);
        Curve.StartCurve(_id, _type, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();

        }, _delay);
    }

    public void StartCurve(string _curveName, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {
        // A freshly generated id can't already be listed, so no Contains check is needed.
        long _id = Curve.GenerInstanceID();
        allid.Add(_id);
        Curve.StartCurve(_id, _curveName, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();

        }, _delay);
    }

    public void StartCurve(Ease.Type _type, Vector3 from, Vector3 to, float duration, Action<Vector3> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = Curve.GenerInstanceID();
        allid.Add(_id);
        Curve.StartCurve(_id, _type, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();

        }, _delay);
    }

    #region float
    public void StartCurve(long _id, string _curveName, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {
        if (!allid.Contains(_id))
            allid.Add(_id);
        Curve.StartCurve(_id, _curveName, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();
        }, _delay);
    }

    public void StartCurve(long _id, Ease.Type _type, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {
        if (!allid.Contains(_id))
            allid.Add(_id);
        Curve.StartCurve(_id, _type, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();

        }, _delay);
    }

    public void StartCurve(string _curveName, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = Curve.GenerInstanceID();
        allid.Add(_id);
        Curve.StartCurve(_id, _curveName, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();

        }, _delay);
    }

    public void StartCurve(Ease.Type _type, float from, float to, float duration, Action<float> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = Curve.GenerInstanceID();
        allid.Add(_id);
        Curve.StartCurve(_id, _type, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();

        }, _delay);
    }
    #endregion


    #region color
    public void StartCurve(long _id, string _curveName, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {
        if (!allid.Contains(_id))
            allid.Add(_id);
        Curve.StartCurve(_id, _curveName, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();

        }, _delay);
    }

    public void StartCurve(long _id, Ease.Type _type, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {
        if (!allid.Contains(_id))
            allid.Add(_id);
        Curve.StartCurve(_id, _type, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();

        }, _delay);
    }

    public void StartCurve(string _curveName, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = Curve.GenerInstanceID();
        allid.Add(_id);
        Curve.StartCurve(_id, _curveName, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();

        }, _delay);
    }

    public void StartCurve(Ease.Type _type, Color from, Color to, float duration, Action<Color> notify, Action endnotify = null, float _delay = 0)
    {
        long _id = Curve.GenerInstanceID();
        allid.Add(_id);
        Curve.StartCurve(_id, _type, from, to, duration, notify, () =>
        {
            allid.Remove(_id);
            if (endnotify != null)
                endnotify();

        }, _delay);
    }
    #endregion

    /// <summary>
    /// Removal goes through Curve.RemoverCurve, which runs no end callbacks, so the wrapped
    /// endnotify of each stopped curve never runs; the list is cleared here.
    /// </summary>
    public void StopAll()
    {
        Curve.RemoverCurve(allid);
        allid.Clear();
    }
}
