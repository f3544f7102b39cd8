// Stand-in for 2D Toolkit (tk2d): tk2dTweenSpriteAlpha, an NGUI tweener that fades the alpha of the tk2d sprite on its object.
using UnityEngine;

public class tk2dTweenSpriteAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    tk2dBaseSprite mSprite;

    public float value
    {
        get
        {
            if (mSprite == null) mSprite = GetComponent<tk2dBaseSprite>();
            return mSprite.color.a;
        }
        set
        {
            if (mSprite == null) mSprite = GetComponent<tk2dBaseSprite>();
            Color c = mSprite.color;
            c.a = value;
            mSprite.color = c;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    // Fades from the current alpha to alpha over duration seconds.
    public static tk2dTweenSpriteAlpha Begin(GameObject go, float duration, float alpha)
    {
        tk2dTweenSpriteAlpha comp = UITweener.Begin<tk2dTweenSpriteAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
