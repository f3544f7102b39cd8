using UnityEngine;
/// <summary>
/// 界面精灵动画: plays a clip of a tk2dSpriteAnimation on the UICollectionTexture of this object, frame by frame at the clip's fps.
/// </summary>
public class UITextureAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;

    UICollectionTexture mTexture;
    tk2dSpriteAnimationClip mClip;
    float mTime;
    int mFrame = -1;

    void Awake()
    {
        mTexture = GetComponent<UICollectionTexture>();
    }

    public void Play(string _clipName)
    {
        mClip = Library.GetClipByName(_clipName);
        mTime = 0f;
        mFrame = -1;
        SetFrame(0);
    }

    void Update()
    {
        if (mClip == null)
        {
            return;
        }
        mTime += Time.deltaTime;
        int frame = (int)(mTime * mClip.fps);
        // Once and Single stay on the last frame, the other modes loop.
        if (mClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once || mClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single)
        {
            frame = Mathf.Min(frame, mClip.frames.Length - 1);
        }
        else
        {
            frame %= mClip.frames.Length;
        }
        SetFrame(frame);
    }

    void SetFrame(int _frame)
    {
        if (mClip == null || _frame == mFrame)
        {
            return;
        }
        mFrame = _frame;
        tk2dSpriteAnimationFrame frame = mClip.frames[_frame];
        mTexture.SetSprite(frame.spriteCollection, frame.spriteId);
    }
}
