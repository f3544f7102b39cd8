// Stand-in for iTween: MoveTo (along a path or to a position) and ShakePosition, run by an iTween component on the target on the frame loop, with easing and an oncomplete message.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    string mType;
    Hashtable mArgs;
    float mTime, mDelay, mElapsed;
    bool mLocal, mStarted;
    string mEase;
    Vector3[] mPath;
    Vector3 mStart, mAmount;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        // With an odd count this stub drops the last lone argument, whereas iTween logs an error
        // and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    // args: path (Vector3[]) or position / x / y / z, time, delay, easetype, islocal, movetopath, oncomplete, oncompletetarget, oncompleteparams.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        // Keys outside the list above, such as speed, looptype, orienttopath, onstart and
        // onupdate, are ignored in this stub, though iTween honours them.
        Launch(target, "move", args);
    }

    // Shakes the target's position by up to amount, less and less, for time seconds, then puts it back.
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, "shake", Hash("amount", amount, "time", time));
    }

    static void Launch(GameObject target, string type, Hashtable args)
    {
        // A new tween of the same kind replaces the one running on the target.
        foreach (iTween old in target.GetComponents<iTween>())
            if (old.mType == type) old.Stop();
        iTween tween = target.AddComponent<iTween>();
        tween.mType = type;
        tween.mArgs = args;
        tween.mTime = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.mDelay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
        tween.mLocal = args.Contains("islocal") && (bool)args["islocal"];
        tween.mEase = args.Contains("easetype") ? args["easetype"].ToString() : (type == "shake" ? "linear" : "easeOutExpo");
    }

    Vector3 position
    {
        get { return mLocal ? transform.localPosition : transform.position; }
        set { if (mLocal) transform.localPosition = value; else transform.position = value; }
    }

    void Begin()
    {
        mStarted = true;
        mStart = position;
        if (mType == "shake")
        {
            mAmount = (Vector3)mArgs["amount"];
            return;
        }
        List<Vector3> nodes = new List<Vector3>();
        if (mArgs.Contains("path"))
        {
            if (!mArgs.Contains("movetopath") || (bool)mArgs["movetopath"]) nodes.Add(mStart);
            nodes.AddRange((Vector3[])mArgs["path"]);
        }
        else
        {
            Vector3 end = mArgs.Contains("position") ? (Vector3)mArgs["position"] : mStart;
            if (mArgs.Contains("x")) end.x = System.Convert.ToSingle(mArgs["x"]);
            if (mArgs.Contains("y")) end.y = System.Convert.ToSingle(mArgs["y"]);
            if (mArgs.Contains("z")) end.z = System.Convert.ToSingle(mArgs["z"]);
            nodes.Add(mStart);
            nodes.Add(end);
        }
        mPath = nodes.ToArray();
    }

    void Update()
    {
        mElapsed += Time.deltaTime;
        if (mElapsed < mDelay) return;
        if (!mStarted) Begin();
        float t = mTime > 0f ? Mathf.Clamp01((mElapsed - mDelay) / mTime) : 1f;
        if (mType == "shake")
        {
            float left = 1f - t;
            position = t < 1f ? mStart + new Vector3(Random.Range(-mAmount.x, mAmount.x), Random.Range(-mAmount.y, mAmount.y), Random.Range(-mAmount.z, mAmount.z)) * left : mStart;
        }
        else
        {
            position = PointOnPath(mPath, Ease(mEase, t));
        }
        if (t >= 1f)
        {
            Destroy(this);
            if (mArgs.Contains("oncomplete"))
            {
                GameObject receiver = mArgs.Contains("oncompletetarget") ? (GameObject)mArgs["oncompletetarget"] : gameObject;
                receiver.SendMessage((string)mArgs["oncomplete"], mArgs["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void Stop()
    {
        if (mType == "shake" && mStarted) position = mStart;
        enabled = false;
        Destroy(this);
    }

    // A Catmull-Rom curve through every node, each span taking an equal share of t.
    static Vector3 PointOnPath(Vector3[] nodes, float t)
    {
        int spans = nodes.Length - 1;
        int i = Mathf.Min(Mathf.FloorToInt(t * spans), spans - 1);
        float u = t * spans - i;
        Vector3 p0 = nodes[Mathf.Max(i - 1, 0)], p1 = nodes[i], p2 = nodes[i + 1], p3 = nodes[Mathf.Min(i + 2, spans)];
        return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
    }

    static float Ease(string type, float t)
    {
        switch (type)
        {
            case "linear": return t;
            case "easeInQuad": return t * t;
            case "easeOutQuad": return t * (2f - t);
            case "easeInOutQuad": return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case "easeInCubic": return t * t * t;
            case "easeOutCubic": return 1f + (t - 1f) * (t - 1f) * (t - 1f);
            case "easeInSine": return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case "easeOutSine": return Mathf.Sin(t * Mathf.PI / 2f);
            case "easeInOutSine": return 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
            case "easeInExpo": return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case "easeOutExpo": return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            // Only these curves exist in this stub, so easetypes iTween does support, such as
            // easeInOutCubic, spring, easeOutBounce or easeOutElastic, reach this throw.
            default: throw new System.ArgumentException("iTween easetype not handled: " + type);
        }
    }
}
