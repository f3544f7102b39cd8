/*
 * SpriteCanvas that also wraps a tk2dSpriteAnimator on the same GameObject, forwarding library,
 * default clip, callbacks and play/stop calls. Most members check mAnimator for null and return
 * null, 0 or false when it is missing. playAutomatically, Alpha and the clip lookups inside
 * ClipFrame and PlayerToEnd access their objects without that fallback. Awake runs the base first,
 * which caches and subscribes the sprite, then looks up both components.
 */
using UnityEngine;
using tk2dRuntime.TileMap;

public class SpriteAnimCanvas : SpriteCanvas
{
    private tk2dSpriteAnimator mAnimator;
    protected override void Awake()
    {
        base.Awake();
        // May be null when no animator is attached; the guarded members then do nothing.
        mAnimator = gameObject.GetComponent<tk2dSpriteAnimator>();
        mSprite = gameObject.GetComponent<tk2dSprite>();
    }
    public tk2dSpriteAnimator spriteAnimator
    {
        get
        {
            return mAnimator;
        }
    }
    public bool playAutomatically
    {
        get
        {
            // No null check, unlike the members below. It requires an animator to be present.
            return mAnimator.playAutomatically;
        }

        set
        {
            mAnimator.playAutomatically = value;
        }
    }
    /// <summary>
    /// 获取Sprite帧数据集合
    /// </summary>
    public tk2dSpriteAnimation Library
    {
        get
        {
            if(mAnimator!=null)
            {
                return mAnimator.Library;
            }
            return null;
        }
        set
        {
            if (mAnimator != null)
            {
                mAnimator.Library = value;
            }
        }
    }
    /// <summary>
    /// 获取动画Id
    /// </summary>
    public int DefaultClipId
    {
        get
        {
            if (mAnimator != null)
            {
                return mAnimator.DefaultClipId;
            }
            return 0;
        }
        set
        {
            if (mAnimator != null)
            {
                mAnimator.DefaultClipId = value;
            }
        }
    }
    /// <summary>
    /// 获取动画播放完回调Action
    /// </summary>
    public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted
    {
        get
        {
            if (mAnimator != null)
            {
                return mAnimator.AnimationCompleted;
            }
            return null;
        }
        set
        {
            if (mAnimator != null)
            {
                mAnimator.AnimationCompleted = value;
            }
        }
    }
    public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered
    {
        get
        {
            if (mAnimator != null)
            {
                return mAnimator.AnimationEventTriggered;
            }
            return null;
        }
        set
        {
            if (mAnimator != null)
            {
                mAnimator.AnimationEventTriggered = value;
            }
        }
    }
    /// <summary>
    /// 通过动画名拿到动画数据
    /// </summary>
    /// <param name="clipName"></param>
    /// <returns></returns>
    public tk2dSpriteAnimationClip GetClipByName(string clipName)
    {
        if (mAnimator != null)
        {
            return mAnimator.GetClipByName(clipName);
        }
        return null;
    }
    /// <summary>
    /// 通过动画名播放
    /// </summary>
    /// <param name="_clipName"></param>
    public void Play(string _clipName)
    {
        if (mAnimator != null)
        {
            // Skips the call when that clip is already playing, so calling this every frame does
            // not restart the animation.
            if (!mAnimator.IsPlaying(_clipName))
            {
                mAnimator.Play(_clipName);
            }
        }
    }
    /// <summary>
    /// 通过动画名获取帧数
    /// </summary>
    /// <param name="_clipName"></param>
    public int ClipFrame(string _clipName)
    {
        if (mAnimator != null)
        {
            // Returns the frame count of the named clip. It falls back to 0 only when there is no
            // animator.
            return mAnimator.GetClipByNameVerbose(_clipName).frames.Length;
        }
        return 0;
    }
    /// <summary>
    /// 停止在某一帧
    /// </summary>
    /// <param name="frame"></param>
    public void PlayToFrame(int frame)
    {
        if (mAnimator != null)
        {
            // Stops the animator and shows the given frame of its current clip.
            mAnimator.StopAndResetFrame(frame);
        }
    } 
    /// <summary>
    /// 停止在某一帧
    /// </summary>
    /// <param name="_frame"></param>
    public void PlayToFrame(string _name, int _frame)
    {
        if (mAnimator != null)
        {
            // Same as above, but first selects the named clip.
            mAnimator.StopAndResetFrame(_name, _frame);
        }
    }
    /// <summary>
    /// 固定帧播放动作
    /// </summary>
    /// <param name="_name"></param>
    /// <param name="frame"></param>
    public void PlayFromFrame(string _name, int frame)
    {
        if (mAnimator != null)
        {
            // Starts the named clip at the given frame instead of at frame 0.
            mAnimator.PlayFromFrame(_name, frame);
        }
    } 
    /// <summary>
    /// 停在默认动画的最后一帧
    /// </summary>
    public void PlayerToEnd()
    {
        if (mAnimator != null)
        {
            // Expects a default clip. The last index is Length-1, so an 8-frame clip stops on
            // frame 7.
            tk2dSpriteAnimationClip clip = mAnimator.DefaultClip;
            PlayToFrame(clip.frames.Length-1);
        }
    }
    /// <summary>
    /// 播放动画动画(循环)
    /// </summary>
    public bool Play()
    {
        // Turns playAutomatically on, then plays the default clip. The false return tells the
        // caller nothing started because the animator or default clip is missing.
        if (mAnimator != null && mAnimator.DefaultClip != null)
        {
            mAnimator.playAutomatically = true;
            mAnimator.Play();            
            return true;
        }
        return false;
    }
    /// <summary>
    /// 停止动画
    /// </summary>
    public void Stop()
    {
        if (mAnimator != null)
        {
            mAnimator.Stop();
        }
    }
    /// <summary>
    /// Replaces only the alpha channel and keeps the sprite's RGB, matching the base
    /// implementation.
    /// </summary>
    public override void Alpha(float _alpha)
    {
        Color color = mSprite.color;
        color.a = _alpha;
        mSprite.color = color;
    }
    
}
