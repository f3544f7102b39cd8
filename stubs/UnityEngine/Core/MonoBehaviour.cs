// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, a script whose Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy the engine calls.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnabled, m_Started;
        internal MethodInfo m_Update, m_LateUpdate;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public static void print(object message) { Debug.Log(message); }

        internal override void EngineAwake()
        {
            if (m_Awoken) return;
            m_Awoken = true;
            m_Update = Lifecycle.Find(GetType(), "Update", false);
            m_LateUpdate = Lifecycle.Find(GetType(), "LateUpdate", false);
            PlayerLoop.Register(this);
            Lifecycle.Call(this, "Awake");
        }

        internal override void EngineActivated()
        {
            bool first = !m_Awoken;
            EngineAwake();
            if (enabled && !m_OnEnabled && !m_Destroyed && m_GameObject.activeInHierarchy)
            {
                m_OnEnabled = true;
                Lifecycle.Call(this, "OnEnable");
            }
            // The engine tells a starting script that the application runs.
            if (first && !m_Destroyed)
            {
                MethodInfo pause = Lifecycle.Find(GetType(), "OnApplicationPause", true);
                if (pause != null && pause.GetParameters().Length == 1) Lifecycle.Run(this, pause, new object[] { false });
            }
        }

        internal override void EngineDeactivated()
        {
            Disable();
            PlayerLoop.StopCoroutines(this);
        }

        internal override void OnEnabledChanged()
        {
            if (m_GameObject == null || m_GameObject.m_Template || m_Destroyed || !m_GameObject.activeInHierarchy) return;
            if (enabled) EngineActivated(); else Disable();
        }

        void Disable()
        {
            if (!m_OnEnabled) return;
            m_OnEnabled = false;
            Lifecycle.Call(this, "OnDisable");
        }

        internal override void EngineDestroy()
        {
            Disable();
            PlayerLoop.StopCoroutines(this);
            if (m_Awoken) Lifecycle.Call(this, "OnDestroy");
        }
    }
}
