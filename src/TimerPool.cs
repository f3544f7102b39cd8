/*
 * Recycles Timer and Framer objects in a static dictionary of two lists, key 0 for Timer and key 1
 * for Framer, so TimerManager can reuse objects instead of allocating new ones. The get methods
 * take from the front of the matching list, or create a new object when that list is missing or
 * empty. The caller then sets every field with Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimerPool
{
    static Dictionary<int, List<ITimer>> sceneObjPools = new Dictionary<int, List<ITimer>>();

    public static ITimer GetTimer()
    {
        List<ITimer> timers = null;
        if (sceneObjPools.TryGetValue(0, out timers))
        {
            if (timers.Count>0)
            {
                ITimer timer = timers[0];
                timers.RemoveAt(0);
                return timer;
            }
        }

        return new Timer();
    }

    public static ITimer GetFramer()
    {
        List<ITimer> timers = null;
        if (sceneObjPools.TryGetValue(1, out timers))
        {
            if (timers.Count > 0)
            {
                ITimer timer = timers[0];
                timers.RemoveAt(0);
                return timer;
            }
        }

        return new Framer();
    }

    public static void ReplacePool(ITimer _timer)
    {
        // Any ITimer that is not a Timer is filed under key 1.
        int index = _timer is Timer ? 0 : 1;

        List<ITimer> timers = null;
        if (sceneObjPools.TryGetValue(index, out timers))
        {
            _timer.ResetData();
            timers.Add(_timer);
        }
        else
        {
            // The first object returned of its kind creates the list.
            timers = new List<ITimer>();
            timers.Add(_timer);
            sceneObjPools[index] = timers;
        }
    }

}
