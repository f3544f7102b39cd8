// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip; nothing sounds, a source keeps its clip and settings and tells the console each clip it plays unmuted.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool mute { get; set; }

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; Heard(clip); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { Heard(clip); }

        // What the player hears is told on the console.
        void Heard(AudioClip played)
        {
            if (played != null && !mute) Debug.Log("sound " + played.name);
        }
    }
}
