// Stand-in for the Unity engine (UnityEngine): the player's frame loop, run one frame at a time by the host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> sDestroy = new List<(Object, float)>();
        static readonly List<Action> sNextFrame = new List<Action>();
        static bool sEndOfFramePhase;

        // One frame: Start for new scripts, Update, coroutines, LateUpdate, end-of-frame coroutines, then the destroys that are due.
        public static void RunFrame()
        {
            // This frame never calls FixedUpdate or steps physics, unlike Unity, which runs
            // FixedUpdate at fixed time steps before Update.
            Time.Advance();
            Action[] jobs = sNextFrame.ToArray();
            sNextFrame.Clear();
            foreach (Action a in jobs)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }

            MonoBehaviour[] list = sBehaviours.ToArray();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_Started || !mb.m_OnEnabled || mb.m_Destroyed) continue;
                mb.m_Started = true;
                Lifecycle.Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in list)
                if (mb.m_Started && mb.m_OnEnabled && !mb.m_Destroyed && mb.m_Update != null) Lifecycle.Run(mb, mb.m_Update, null);
            RunCoroutines(false);
            foreach (MonoBehaviour mb in list)
                if (mb.m_Started && mb.m_OnEnabled && !mb.m_Destroyed && mb.m_LateUpdate != null) Lifecycle.Run(mb, mb.m_LateUpdate, null);
            sEndOfFramePhase = true;
            RunCoroutines(true);
            sEndOfFramePhase = false;

            for (int i = 0; i < sDestroy.Count; i++)
            {
                if (sDestroy[i].at > Time.time) continue;
                Object obj = sDestroy[i].obj;
                sDestroy.RemoveAt(i--);
                if (obj) obj.DestroyNow();
            }
            GameObject.sLive.RemoveAll(g => g.m_Destroyed);
            sBehaviours.RemoveAll(b => b.m_Destroyed);
            sCoroutines.RemoveAll(c => c.m_Done);
        }

        // Sends OnApplicationPause to the running scripts.
        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

        // Ends the player: OnApplicationQuit to the running scripts, every object destroyed, and the saved preferences written out.
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            foreach (GameObject go in GameObject.sLive.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null) go.DestroyNow();
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) continue;
                System.Reflection.MethodInfo m = Lifecycle.Find(mb.GetType(), message, true);
                if (m != null) Lifecycle.Run(mb, m, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
        }

        internal static void Register(MonoBehaviour mb) { sBehaviours.Add(mb); }
        internal static void QueueDestroy(Object obj, float delay) { sDestroy.Add((obj, Time.time + delay)); }
        internal static void NextFrame(Action job) { sNextFrame.Add(job); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            sCoroutines.Add(co);
            Step(co);
            return co;
        }

        // Ends the coroutines of a script that is disabled with its GameObject or destroyed.
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in sCoroutines)
                if (co.m_Owner == (object)owner) co.m_Done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in sCoroutines.ToArray())
                if (!co.m_Done && co.m_EndOfFrame == endOfFrame && Ready(co)) Step(co);
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.m_Frame) return false;
            if (co.m_WaitFor is Coroutine other) return other.m_Done;
            if (co.m_WaitFor is AsyncOperation op) return op.isDone;
            return Time.time >= co.m_Until;
        }

        // Runs the coroutine to its next yield and notes what it waits for.
        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                // Any yield value not handled below, such as WaitForFixedUpdate, resumes next
                // frame between Update and LateUpdate here; Unity resumes WaitForFixedUpdate after
                // its physics step.
                co.m_Frame = Time.frameCount + 1;
                co.m_Until = 0f;
                co.m_EndOfFrame = false;
                co.m_WaitFor = y is Coroutine || y is AsyncOperation ? y : null;
                if (y is WaitForSeconds w) co.m_Until = Time.time + w.m_Seconds;
                else if (y is WaitForEndOfFrame)
                {
                    co.m_EndOfFrame = true;
                    if (!sEndOfFramePhase) co.m_Frame = Time.frameCount;
                }
                return;
            }
        }

        // A finished coroutine resumes at once those that wait for it.
        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            foreach (Coroutine other in sCoroutines.ToArray())
                if (!other.m_Done && other.m_WaitFor == (object)co && Time.frameCount >= other.m_Frame) Step(other);
        }
    }
}
