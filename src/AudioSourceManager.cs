/*
 * Plays music and sound effects through two audio layers stored in one dictionary: an AudioBGM for
 * background music and an AudioSound for effects. AudioSourceManager is a scene singleton that
 * builds both layers in Awake, copies their starting volume and mute values from GameSetting, and
 * keeps them in sync through GameSetting change events. Calls come in by layer and clip name and
 * go to the matching layer object. Each layer owns a child GameObject, adds AudioSource components
 * to it as needed, and loads clips through LoaderManager callbacks, so playback starts only when
 * the load callback runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioSourceManager : MonoBehaviour {
    /// <summary>
    /// Holds the most recent instance that ran Awake; it stays null until then and is set back to
    /// null when that object is destroyed.
    /// </summary>
    protected static AudioSourceManager mInstance;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // The instance is assigned before OnInit so that Instance is usable once both layers
        // exist; the dictionary is empty until OnInit runs, so any play or stop call made earlier
        // throws on the key lookup.
        mInstance = this;
        OnInit();
    }

    protected virtual void OnDestroy()
    {
        // Only the field is cleared; the GameSetting subscriptions made in OnInit are left in
        // place here.
        mInstance = null;
    }

    public static AudioSourceManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// Has exactly the BGM and Sound keys once OnInit has run; the methods below index it directly,
    /// so an AudioLayer value without an entry throws KeyNotFoundException.
    /// </summary>
    protected Dictionary<AudioLayer, AudioBase> audioDic = new Dictionary<AudioLayer, AudioBase>();

    protected void OnInit()
    {
        // These handlers forward every later settings change to the matching layer.
        GameSetting.soundEffectChange += SoundEffectChange;//音效修改回掉
        GameSetting.musicBGMChange += BGMEffectChange;

        GameSetting.soundEffectMuteChange += SoundEffectMuteChange;
        GameSetting.BGMMuteChange += BGMEffectMuteChange;

        audioDic[AudioLayer.BGM] = new AudioBGM(this.transform);
        // The starting music volume is the stored setting scaled by 0.8, so a stored 1.0 starts at
        // 0.8 and 0.5 starts at 0.4; later changes arrive through BGMEffectChange and are applied
        // without that scale.
        audioDic[AudioLayer.BGM].SetVolume(GameSetting.BGMVolume * 0.8f);
        audioDic[AudioLayer.BGM].SetMute(GameSetting.BGMMute);

        audioDic[AudioLayer.Sound] = new AudioSound(this.transform);
        audioDic[AudioLayer.Sound].SetVolume(GameSetting.soundEffectVolume);
        audioDic[AudioLayer.Sound].SetMute(GameSetting.soundEffectMute);
    }

    /// <summary>
    /// 全局静音所有音效
    /// </summary>
    /// <param name="_mute"></param>
    public void SetMute(bool _mute)
    {
        // Pushes one mute value to both layers; a later per-layer settings event can change either
        // layer again.
        foreach (var item in audioDic)
        {
            item.Value.SetMute(_mute);
        }
    }

    /// <summary>
    /// 全局音量控制
    /// </summary>
    /// <param name="_volume"></param>
    public void SetVolume(float _volume)
    {
        // Gives music and effects the same volume, which replaces the 0.8 scale set on music at
        // startup.
        foreach (var item in audioDic)
        {
            item.Value.SetVolume(_volume);
        }
    }

    public void Stop(AudioLayer audioLayer, string _clipName)
    {
        // For BGM, the clip stops only if it is the current track. For Sound, only looped effects
        // are stopped; one-shot effects cannot be stopped by name.
        switch (audioLayer)
        {
            case AudioLayer.BGM:

                AudioBGM audioBgm = audioDic[audioLayer] as AudioBGM;
                if (audioBgm != null)
                    audioBgm.Stop(_clipName);
                break;
            case AudioLayer.Sound:

                AudioSound audioSound = audioDic[audioLayer] as AudioSound;
                if (audioSound != null)
                    audioSound.StopLoopAudio(_clipName);
                break;
        }
    }

    public void TurnOff()
    {
        // Both layers stop their main output, and music also forgets its current and main track
        // names (see AudioBGM.TurnOff).
        foreach (var item in audioDic)
        {
            item.Value.TurnOff();
        }
    }

    private void Play(AudioLayer _layer, string _clipName, bool loop)
    {
        switch (_layer)
        {
            case AudioLayer.BGM:

                AudioBGM audioBgm = audioDic[AudioLayer.BGM] as AudioBGM;
                if (audioBgm != null)
                    audioBgm.Play(_clipName);
                break;
            case AudioLayer.Sound:

                AudioSound audioSound = audioDic[AudioLayer.Sound] as AudioSound;
                if (audioSound != null)
                {
                    // A looped effect is started only if no enabled looped source already has that
                    // clip, so asking again for a running loop does not add a second copy;
                    // one-shot effects always play.
                    if (loop)
                    {
                        if (!audioSound.IsClipPlaying(_clipName))
                            audioSound.Play(_clipName, loop);
                    }
                    else
                        audioSound.Play(_clipName, loop);
                }
                break;
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="_clipName"></param>
    /// <param name="loop"></param>
    public void PlaySound(string _clipName, bool loop = false)
    {
        Play(AudioLayer.Sound, _clipName, loop);
    }

    /// <summary>
    /// 播放BGM
    /// </summary>
    /// <param name="_clipName"></param>
    /// <param name="_mainAudio"></param>
    public void PlayBGM(string _clipName, bool _mainAudio = false, bool loop = true)
    {
        // Null or empty names return early, so nothing is loaded and the main track is left as it
        // was.
        if (string.IsNullOrEmpty(_clipName))
            return;

        Play(AudioLayer.BGM, _clipName, loop);
        // Marking a track as main makes StopBGM on any later current track fall back to this one.
        if (_mainAudio)
        {
            AudioBGM audioBGM = audioDic[AudioLayer.BGM] as AudioBGM;
            if (audioBGM != null)
                audioBGM.SetMainBGM(_clipName);
        }

    }

    public void StopBGM(string _clipName)
    {
        Stop(AudioLayer.BGM, _clipName);
    }

    void SoundEffectChange(float _volume)
    {
        // Settings-event handlers: each changes one layer's volume or mute and leaves the other
        // layer alone.
        audioDic[AudioLayer.Sound].SetVolume(_volume);
    }

    void BGMEffectChange(float _volume)
    {
        audioDic[AudioLayer.BGM].SetVolume(_volume);
    }

    void SoundEffectMuteChange(bool _mute)
    {
        audioDic[AudioLayer.Sound].SetMute(_mute);
    }

    void BGMEffectMuteChange(bool _mute)
    {
        audioDic[AudioLayer.BGM].SetMute(_mute);
    }
}

/// <summary>
/// AudioBase 类
/// </summary>
public class AudioBase
{
    /// <summary>
    /// Child object that holds every AudioSource this layer creates; it is built in the constructor
    /// and parented to the transform passed in.
    /// </summary>
    protected GameObject audioGo;
    /// <summary>
    /// Current mute and volume for the layer; sources created or reused later copy these values
    /// when they start playing.
    /// </summary>
    protected bool mute = false;
    protected float volume = 1;

    public AudioBase(Transform _parent)
    {
        audioGo = new GameObject();
        // Names the child object after the runtime type, such as AudioBGM or AudioSound, so the
        // two layers can be told apart in the hierarchy.
        audioGo.name = this.GetType().ToString();
        Utils.SetTransParent(audioGo, _parent);
    }

    public virtual void SetMute(bool _mute)
    {
        mute = _mute;
    }

    public virtual void Play(string _clipName, bool loop) { }

    public virtual void Stop(string _clipName) { }

    public virtual void SetVolume(float _volume)
    {
        volume = _volume;
    }

    public virtual void TurnOff() { }

    /// <summary>
    /// Base version never calls _complete; subclasses route the request to LoaderManager.
    /// </summary>
    public virtual void GetAudioClip(string _name, System.Action<AudioClip> _complete) { }
}

/// <summary>
/// AudioBGM 类
/// </summary>
public class AudioBGM : AudioBase
{
    /// <summary>
    /// Single looping source for music, created on the first Play call; curBGM is the track most
    /// recently requested and mainBGM is the fallback used by Stop.
    /// </summary>
    private AudioSource mAudioMusic;
    private string mainBGM;
    private string curBGM;

    public AudioBGM(Transform _parent) : base(_parent) { }

    public void SetMainBGM(string _clipName)
    {
        mainBGM = _clipName;
    }

    public override void SetMute(bool _mute)
    {
        // The base class stores the value for sources started later, and the live source, if any,
        // changes at once.
        base.SetMute(_mute);
        if (mAudioMusic != null)
            mAudioMusic.mute = _mute;
    }

    public override void SetVolume(float _volume)
    {
        base.SetVolume(_volume);
        if (mAudioMusic != null)
            mAudioMusic.volume = _volume;
    }

    public override void Play(string _soundName, bool loop = true)
    {
        // The source is created on first use and set to loop, so every music track repeats until
        // it is stopped or replaced.
        if (mAudioMusic == null)
        {
            mAudioMusic = audioGo.AddComponent<AudioSource>();
            mAudioMusic.loop = true;
        }
        // curBGM is set before the load starts, so if two Play calls overlap, only the callback
        // whose clip name matches the latest request assigns a clip; an earlier load that finishes
        // later is ignored.
        curBGM = _soundName;
        GetAudioClip(_soundName, audioclip =>
        {
            if (audioclip.name == curBGM)
            {
                mAudioMusic.clip = audioclip;
                // Volume and mute are read when the clip arrives, so changes made while the load
                // is pending still apply.
                mAudioMusic.volume = volume;
                mAudioMusic.mute = mute;
                mAudioMusic.Play();
            }
        });
    }

    public override void Stop(string _soundName)
    {
        // Names other than the current track are ignored. If a main track is set, stopping the
        // current track plays the main track again; this includes stopping the main track itself,
        // which restarts it.
        if (curBGM == _soundName)
        {
            if (!string.IsNullOrEmpty(mainBGM))
            {
                Play(mainBGM, true);
            }
            else
            {
                if (mAudioMusic != null)
                    mAudioMusic.Stop();
            }
        }
    }

    public override void GetAudioClip(string _name, System.Action<AudioClip> _complete)
    {
        LoaderManager.Instance.LoadBGM(_name, _complete);
    }

    public override void TurnOff()
    {
        // Clearing both names means a later Stop matches no track, and no main track is resumed
        // until SetMainBGM is called again.
        mainBGM = "";
        curBGM = "";
        if (mAudioMusic != null)
        {
            mAudioMusic.Stop();
        }
    }
}

/// <summary>
/// AudioSound 类
/// </summary>
public class AudioSound : AudioBase
{
    /// <summary>
    /// Shared source for one-shot effects; all non-looping effects play through this one source
    /// with PlayOneShot, so they can overlap.
    /// </summary>
    private AudioSource audioSound;
    /// <summary>
    /// Looped sources are never removed; a stopped loop is disabled and reused by
    /// GetLoopAudioSource. An enabled entry means a loop is active.
    /// </summary>
    private List<AudioSource> mListAllLoopedAudioSources = new List<AudioSource>();

    public AudioSound(Transform _parent) : base(_parent) { }

    /// <summary>
    /// Matches by clip name on enabled looped sources only, which is why StopLoopAudio disables a
    /// source as well as stopping it.
    /// </summary>
    public bool IsClipPlaying(string clipname)
    {
        foreach (AudioSource le in mListAllLoopedAudioSources)
        {
            if (le.enabled)
            {
                if (le.clip.name == clipname)
                    return true;
            }
        }
        return false;
    }

    public override void SetMute(bool _mute)
    {
        base.SetMute(_mute);
        if (audioSound != null)
            audioSound.mute = _mute;
        // Mute and volume go to the one-shot source and to every looped source, including disabled
        // ones, so a reused loop already has the current value.
        foreach (AudioSource le in mListAllLoopedAudioSources)
            le.mute = _mute;
    }

    public override void SetVolume(float _volume)
    {
        base.SetVolume(_volume);
        if (audioSound != null)
            audioSound.volume = _volume;
        foreach (AudioSource le in mListAllLoopedAudioSources)
            le.volume = _volume;
    }

    public override void Play(string _clipName, bool loop)
    {
        // Both branches run inside the load callback, so the sound starts only after LoaderManager
        // supplies the clip.
        GetAudioClip(_clipName, audioclip =>
        {
            if (!loop)
            {
                AudioSource t_audioSource = GetValidAudioSound();
                t_audioSource.volume = volume;
                t_audioSource.mute = mute;
                t_audioSource.loop = loop;
                // PlayOneShot uses the source's current volume and mute, which are set again on
                // each play.
                t_audioSource.PlayOneShot(audioclip);
            }
            else
            {
                // Takes a disabled source from the pool, enabling it, or adds a new one, so each
                // running loop has its own source.
                AudioSource t_audioSource = GetLoopAudioSource();
                t_audioSource.clip = audioclip;
                t_audioSource.volume = volume;
                t_audioSource.mute = mute;
                t_audioSource.loop = loop;
                t_audioSource.Play();
            }
        });
    }

    /// <summary>
    /// Stops and disables every enabled loop playing that clip name, so duplicate loops of one clip
    /// all stop and their sources become free for reuse.
    /// </summary>
    public void StopLoopAudio(string _clipName)
    {
        foreach (AudioSource le in mListAllLoopedAudioSources)
        {
            if (le.enabled)
            {
                if (le.clip.name == _clipName)
                {
                    le.Stop();
                    le.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Finds the first disabled pooled source and enables it. A newly added component is enabled by
    /// default, so in both cases the returned source counts as active.
    /// </summary>
    public AudioSource GetLoopAudioSource()
    {
        AudioSource t_audioSource = null;
        bool t_bfindOne = false;
        for (int i = 0; i < mListAllLoopedAudioSources.Count; i++)
        {
            if (!mListAllLoopedAudioSources[i].enabled)
            {
                t_bfindOne = true;
                t_audioSource = mListAllLoopedAudioSources[i];
                t_audioSource.enabled = true;
                break;
            }
        }
        if (!t_bfindOne)
        {
            t_audioSource = audioGo.AddComponent<AudioSource>();
            mListAllLoopedAudioSources.Add(t_audioSource);
        }
        return t_audioSource;
    }

    /// <summary>
    /// Creates the one-shot source on first use and returns the same instance after that.
    /// </summary>
    public AudioSource GetValidAudioSound()
    {
        if (audioSound == null)
        {
            audioSound = audioGo.AddComponent<AudioSource>();
        }
        return audioSound;
    }

    public override void GetAudioClip(string _name, System.Action<AudioClip> _complete)
    {
        LoaderManager.Instance.LoadSoundEffect(_name, _complete);
    }

    /// <summary>
    /// Only the one-shot source is stopped; looped sources keep playing until StopLoopAudio is
    /// called for their clips.
    /// </summary>
    public override void TurnOff()
    {
        if (audioSound != null)
            audioSound.Stop();
    }
}
