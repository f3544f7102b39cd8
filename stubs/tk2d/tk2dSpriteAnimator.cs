// Stand-in for 2D Toolkit (tk2d): tk2dSpriteAnimator; plays a library's clips on the frame loop, setting its sprite's frame and calling the completed and event delegates.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField]
    tk2dSpriteAnimation library;
    [SerializeField]
    int defaultClipId = 0;
    public bool playAutomatically = false;

    [System.NonSerialized] public tk2dSpriteAnimationClip currentClip;
    public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dBaseSprite mSprite;
    bool mPlaying;
    // Time in frames since the clip started, and the whole frames already shown.
    float mClipTime;
    int mTick;

    public tk2dSpriteAnimation Library
    {
        get { return library; }
        set { library = value; }
    }

    public int DefaultClipId
    {
        get { return defaultClipId; }
        set { defaultClipId = value; }
    }

    public tk2dSpriteAnimationClip DefaultClip
    {
        get { return library != null && defaultClipId >= 0 && defaultClipId < library.clips.Length ? library.clips[defaultClipId] : null; }
    }

    public tk2dBaseSprite Sprite
    {
        get
        {
            if (mSprite == null) mSprite = GetComponent<tk2dBaseSprite>();
            return mSprite;
        }
    }

    void Start()
    {
        if (playAutomatically) Play(DefaultClip);
    }

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        return library == null ? null : library.GetClipByName(name);
    }

    public tk2dSpriteAnimationClip GetClipByNameVerbose(string name)
    {
        tk2dSpriteAnimationClip clip = GetClipByName(name);
        if (clip == null) Debug.LogError("Unable to find clip named '" + name + "' in library");
        return clip;
    }

    public bool IsPlaying(string name)
    {
        return mPlaying && currentClip != null && currentClip.name == name;
    }

    public void Play()
    {
        Play(currentClip ?? DefaultClip);
    }

    public void Play(string name)
    {
        Play(GetClipByNameVerbose(name));
    }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        PlayFromFrame(clip, 0);
    }

    public void PlayFromFrame(string name, int frame)
    {
        PlayFromFrame(GetClipByNameVerbose(name), frame);
    }

    public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
    {
        if (clip == null) return;
        currentClip = clip;
        mClipTime = mTick = frame;
        mPlaying = true;
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single || clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.RandomFrame)
        {
            // One still frame, nothing left to play.
            mPlaying = false;
            SetFrame(clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single ? 0 : Random.Range(0, clip.frames.Length), true);
            return;
        }
        EnterTick(frame);
    }

    public void Stop()
    {
        mPlaying = false;
    }

    // Stops on a frame of the current clip (the default one if none has played).
    public void StopAndResetFrame(int frame)
    {
        if (currentClip == null) currentClip = DefaultClip;
        mPlaying = false;
        mClipTime = mTick = frame;
        SetFrame(frame, false);
    }

    public void StopAndResetFrame(string name, int frame)
    {
        currentClip = GetClipByNameVerbose(name);
        StopAndResetFrame(frame);
    }

    void Update()
    {
        if (!mPlaying) return;
        mClipTime += Time.deltaTime * currentClip.fps;
        // Every frame passed is entered, so no event is skipped on a long frame.
        while (mPlaying && mTick + 1 <= mClipTime)
        {
            mTick++;
            EnterTick(mTick);
        }
    }

    void EnterTick(int tick)
    {
        tk2dSpriteAnimationClip clip = currentClip;
        int n = clip.frames.Length;
        int frame;
        switch (clip.wrapMode)
        {
            case tk2dSpriteAnimationClip.WrapMode.Once:
                if (tick >= n)
                {
                    mPlaying = false;
                    if (AnimationCompleted != null) AnimationCompleted(this, clip);
                    return;
                }
                frame = tick;
                break;
            case tk2dSpriteAnimationClip.WrapMode.LoopSection:
                frame = tick < clip.loopStart ? tick : clip.loopStart + (tick - clip.loopStart) % (n - clip.loopStart);
                break;
            case tk2dSpriteAnimationClip.WrapMode.PingPong:
                int period = n > 1 ? 2 * n - 2 : 1;
                frame = tick % period;
                if (frame >= n) frame = period - frame;
                break;
            case tk2dSpriteAnimationClip.WrapMode.RandomLoop:
                frame = Random.Range(0, n);
                break;
            default:
                frame = tick % n;
                break;
        }
        SetFrame(frame, true);
    }

    void SetFrame(int frame, bool fireEvents)
    {
        tk2dSpriteAnimationClip clip = currentClip;
        tk2dSpriteAnimationFrame f = clip.frames[frame];
        Sprite.SetSprite(f.spriteCollection, f.spriteId);
        if (fireEvents && f.triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, clip, frame);
    }
}
