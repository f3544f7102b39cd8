// Stand-in for the Unity engine (UnityEngine): finds and calls a script's message methods (Awake, Update, SendMessage targets) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, bool), MethodInfo> sCache = new Dictionary<(Type, string, bool), MethodInfo>();

        // The most derived method of that name taking no argument (or, with oneArg, at most one).
        internal static MethodInfo Find(Type type, string name, bool oneArg)
        {
            var key = (type, name, oneArg);
            if (sCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(kFlags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (oneArg && n == 1)) { found = m; break; }
                }
                if (found != null) break;
            }
            sCache[key] = found;
            return found;
        }

        internal static void Call(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, false);
            if (m != null) Run(target, m, null);
        }

        // Runs the method as the engine does: an exception is logged, an IEnumerator result runs as a coroutine.
        internal static void Run(Object target, MethodInfo m, object[] args)
        {
            object result;
            try { result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return; }
            if (result is IEnumerator routine && target is MonoBehaviour mb && mb) mb.StartCoroutine(routine);
        }
    }
}
