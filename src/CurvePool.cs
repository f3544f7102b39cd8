/*
 * Keeps two free lists for the tween system: spare CurveValueInfo objects, and TimebasedCurveInfo
 * assets queued by curve name, with the empty name used for unnamed ease curves. Curve takes
 * entries from the first list and returns them on removal, and CurveValueInfo takes and returns
 * assets under the name it started with.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CurvePool
{
    /// <summary>
    /// Idle entries, taken from the front, so RemoveAt(0) shifts the rest each time.
    /// </summary>
    static List<CurveValueInfo> curvePool = new List<CurveValueInfo>();

    static Dictionary<string, Queue<TimebasedCurveInfo>> mDicTimebasedCurve = new Dictionary<string, Queue<TimebasedCurveInfo>>();

    public static CurveValueInfo GetCurveValueInfo()
    {
        if (curvePool.Count > 0)
        {
            CurveValueInfo ret = curvePool[0];
            curvePool.RemoveAt(0);
            return ret;
        }
        return new CurveValueInfo();
    }
    public static void ReplacePool(CurveValueInfo _curCurveValue)
    {
        curvePool.Add(_curCurveValue);
        // ResetData also sends the entry's curve data back to mDicTimebasedCurve.
        _curCurveValue.ResetData();
    }
    public static int GetCount()
    {
        return curvePool.Count;
    }

    public static int GetTimebasedCurveInfoCount()
    {
        int retCount = 0;
        foreach (var c in mDicTimebasedCurve)
        {
            retCount += c.Value.Count;
        }
        return retCount;
    }

    public static TimebasedCurveInfo GetTimebasedCurve(string _curveName)
    {
        Queue<TimebasedCurveInfo> info;
        // The name must not be null, because a Dictionary lookup throws for a null key before the
        // empty check below runs.
        if (!mDicTimebasedCurve.TryGetValue(_curveName, out info))
        {
            info = new Queue<TimebasedCurveInfo>();
            mDicTimebasedCurve[_curveName] = info;
        }
        if (info.Count > 0)
        {

            return info.Dequeue();
        }
        TimebasedCurveInfo ret =null;
        if (string.IsNullOrEmpty(_curveName))
        {
            // Unnamed curves get a new instance; ResetValue then sets its ease type.
            ret = ScriptableObject.CreateInstance<TimebasedCurveInfo>();

        }
        else {

               // Named curves load from Curves/<name> under Resources; a missing asset logs an
               // error and returns null.
               ret = Resources.Load("Curves/" + _curveName, typeof(TimebasedCurveInfo)) as TimebasedCurveInfo;
            if (ret == null)
            {
                Debug.LogError("There is no " + _curveName);
            }
        }        
        return ret;
    }

    public static void ReplaceTimebasedCurve(string _curveName, TimebasedCurveInfo _info)
    {
        Queue<TimebasedCurveInfo> info;
        if (!mDicTimebasedCurve.TryGetValue(_curveName, out info))
        {
            info = new Queue<TimebasedCurveInfo>();
            mDicTimebasedCurve[_curveName] = info;
        }
        info.Enqueue(_info);
    }

}
