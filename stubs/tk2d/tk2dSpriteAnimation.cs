// Stand-in for 2D Toolkit (tk2d): tk2dSpriteAnimation (a library of clips), tk2dSpriteAnimationClip and tk2dSpriteAnimationFrame.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        foreach (tk2dSpriteAnimationClip clip in clips)
            if (clip != null && clip.name == name) return clip;
        return null;
    }
}

[System.Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }

    public string name = "Default";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30.0f;
    // First frame of the looped part of a LoopSection clip.
    public int loopStart = 0;
    public WrapMode wrapMode = WrapMode.Loop;
}

[System.Serializable]
public class tk2dSpriteAnimationFrame
{
    // The collection of this frame's sprite; none keeps the sprite's own.
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
    public bool triggerEvent = false;
    public string eventInfo = "";
    public int eventInt = 0;
    public float eventFloat = 0;
}
