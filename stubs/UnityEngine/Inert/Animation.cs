// Stand-in for the Unity engine (UnityEngine): Animation, its clips and states; nothing is animated, a played clip counts as playing for its length over its speed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [field: SerializeField] public float length { get; set; }
        [field: SerializeField] public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal float m_StartTime;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }
        /// <summary>
        /// Read-only here and worked out from the start time, so changing speed rescales the time
        /// already played; in Unity, time is a stored value that scripts can also set.
        /// </summary>
        public float time { get { return enabled ? (Time.time - m_StartTime) * speed : 0f; } }
    }

    public class AnimationEvent
    {
        public AnimationState animationState { get; internal set; }
    }

    public class Animation : Behaviour
    {
        // Replaced, never changed in place, so that copies made by Instantiate stay apart.
        [SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
        [SerializeField] string[] m_ClipNames = new string[0];
        Dictionary<string, AnimationState> m_States;

        [field: SerializeField] public WrapMode wrapMode { get; set; }

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new Dictionary<string, AnimationState>();
                    for (int i = 0; i < m_Clips.Length; i++) m_States[m_ClipNames[i]] = new AnimationState(m_Clips[i], m_ClipNames[i]);
                }
                return m_States;
            }
        }

        public AnimationState this[string name] { get { return name != null && States.TryGetValue(name, out AnimationState s) ? s : null; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = System.Array.IndexOf(m_ClipNames, newName);
            AnimationClip[] clips = (AnimationClip[])m_Clips.Clone();
            if (i >= 0) clips[i] = clip;
            else
            {
                System.Array.Resize(ref clips, clips.Length + 1);
                clips[clips.Length - 1] = clip;
                string[] names = m_ClipNames;
                System.Array.Resize(ref names, names.Length + 1);
                names[names.Length - 1] = newName;
                m_ClipNames = names;
            }
            m_Clips = clips;
            States[newName] = new AnimationState(clip, newName);
        }

        // Starts the named clip and stops the others.
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in States.Values) o.enabled = false;
            s.enabled = true;
            s.m_StartTime = Time.time;
            return true;
        }

        /// <summary>
        /// Switches at once and ignores fadeLength, unlike Unity, which blends from the playing
        /// clip to the new one over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            if (s == null || !s.enabled) return false;
            WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || s.time < s.length;
        }

        public void Stop() { foreach (AnimationState s in States.Values) s.enabled = false; }
    }
}
