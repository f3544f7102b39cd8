/*
 * A singleton pool of tk2d sprites built in code rather than loaded from prefabs. The key is one
 * of six fixed names that chooses the sprite kind (plain, clipped or sliced) and whether a
 * tk2dSpriteAnimator is added. Typed Get and Revert pairs wrap GetObject and RevertObject with the
 * matching key. The animator variants hand back the animator component and revert through its
 * Sprite. Reverted sprites are parked inactive under cacheRoot. Resumed ones are detached, reset
 * to identity transform and activated.
 */
using UnityEngine;

public class tk2dBaseSpritePool : ObjectPool<tk2dBaseSprite>
{
    static tk2dBaseSpritePool mInstance = null;
    public static new tk2dBaseSpritePool Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new tk2dBaseSpritePool();
            }
            return mInstance;
        }
    }

    protected override tk2dBaseSprite OnCreateObject(string _path)
    {
        // Keys are compared exactly. An unknown key creates nothing and returns null.
        if(_path == "2dSprite")
        {
            GameObject go = new GameObject();
            go.name = "2dSprite";
            return go.AddComponent<tk2dSprite>();
        }
        else if(_path == "2dClippedSprite")
        {
            GameObject go = new GameObject();
            go.name = "2dClippedSprite";
            return go.AddComponent<tk2dClippedSprite>();
        }
		else if(_path == "2dSlicedSprite")
		{
			GameObject go = new GameObject();
			// Object names follow each kind but differ from the key for the sliced kinds and the
			// clipped animator kind.
			go.name = "tk2dSlicedSprite";
			return go.AddComponent<tk2dSlicedSprite>();
		}
        else if(_path == "2dSpriteAnimator")
        {
            GameObject go = new GameObject();
            go.name = "2dSpriteAnimator";
            // Animator kinds return the sprite, which is the component the pool stores. The
            // animator sits beside it on the same object, and the Get methods reach it through
            // GetComponent.
            tk2dSprite retSprite = go.AddComponent<tk2dSprite>();
            go.AddComponent<tk2dSpriteAnimator>();
            return retSprite;
        }
        else if(_path == "2dClippedSpriteAnimator")
        {
            GameObject go = new GameObject();
            go.name = "2dClippedSpriteAnimation";
            tk2dClippedSprite retSprite = go.AddComponent<tk2dClippedSprite>();
            go.AddComponent<tk2dSpriteAnimator>();
            return retSprite;
        }
		else if(_path == "2dSlicedSpriteAnimator")
		{
			GameObject go = new GameObject();
			go.name = "tk2dSlicedSpriteAnimator";
			tk2dSlicedSprite retSprite = go.AddComponent<tk2dSlicedSprite>();
			go.AddComponent<tk2dSpriteAnimator>();
			return retSprite;
		}
        return null;
    }

    protected override void OnResumeObject(tk2dBaseSprite _object)
    {
        _object.transform.localScale = Vector3.one;
        _object.transform.localRotation = Quaternion.identity;
        _object.transform.localPosition = Vector2.zero;
        _object.transform.parent = null;
        Utils.SetActive(_object.transform, true);
    }

    protected override void OnRevertObject(tk2dBaseSprite _object)
    {
        _object.transform.parent = cacheRoot.transform;
        // This hook resets only the parent and the active state.
        Utils.SetActive(_object.transform, false);
    }

    protected override void OnDestoryObject(tk2dBaseSprite _object)
    {
        Object.Destroy(_object.gameObject);
    }

    /// <summary>
    /// 获得一个2d普通精灵
    /// </summary>
    /// <returns></returns>
    public tk2dSprite GetSprite()
    {
        // The "2dSprite" key always creates a tk2dSprite, so this cast holds for objects the pool
        // creates.
        return GetObject("2dSprite") as tk2dSprite;
    }
    /// <summary>
    /// 回收一个2d普通精灵
    /// </summary>
    /// <param name="sprite"></param>
    public void RevertSprite(tk2dSprite sprite)
    {
        RevertObject("2dSprite", sprite);
    }

    /// <summary>
    /// 获得一个2d有裁剪的精灵
    /// </summary>
    /// <returns></returns>
    public tk2dClippedSprite GetClippedSprite()
    {
        // The "2dClippedSprite" key creates a tk2dClippedSprite, so the cast matches.
        return GetObject("2dClippedSprite") as tk2dClippedSprite;
    }
    /// <summary>
    /// 回收一个2d有裁剪的精灵
    /// </summary>
    /// <param name="sprite"></param>
    public void RevertClippedSprite(tk2dClippedSprite sprite)
    {
        RevertObject("2dClippedSprite", sprite);
    }

    /// <summary>
    /// 获得一个2d可切分成九宫格的精灵
    /// </summary>
    /// <returns></returns>
    public tk2dSlicedSprite GetSlicedSprite()
    {
        // The "2dSlicedSprite" key creates a tk2dSlicedSprite, so the cast matches.
        return GetObject("2dSlicedSprite") as tk2dSlicedSprite;
    }
    /// <summary>
    /// 回收一个2d可切分成九宫格的精灵
    /// </summary>
    /// <param name="sprite"></param>
    public void RevertSlicedSprite(tk2dSlicedSprite sprite)
    {
        RevertObject("2dSlicedSprite", sprite);
    }

    /// <summary>
    /// 获得一个可播放动画的3d裁剪精灵
    /// </summary>
    /// <returns></returns>
    public tk2dSpriteAnimator GetClippedSpriteAnimator()
    {
        // Objects under this key are built with a tk2dSpriteAnimator, so GetComponent finds one on
        // them.
        return GetObject("2dClippedSpriteAnimator").GetComponent<tk2dSpriteAnimator>();
    }

    /// <summary>
    /// 回收可以播放动画的3d裁剪精灵
    /// </summary>
    /// <param name="animator"></param>
    public void RevertClippedSpriteAnimator(tk2dSpriteAnimator animator)
    {
        // Reverts animator.Sprite because the pool holds sprite components; the key matches the
        // one GetClippedSpriteAnimator uses.
        RevertObject("2dClippedSpriteAnimator", animator.Sprite);
    }

	/// <summary>
	/// 获得一个可播放动画的3d九宫格精灵
	/// </summary>
	/// <returns></returns>
	public tk2dSpriteAnimator GetSlicedSpriteAnimator()
	{
		return GetObject("2dSlicedSpriteAnimator").GetComponent<tk2dSpriteAnimator>();
	}
	
	/// <summary>
	/// 回收可以播放动画的3d九宫格精灵
	/// </summary>
	/// <param name="animator"></param>
	public void RevertSlicedSpriteAnimator(tk2dSpriteAnimator animator)
	{
		// Same pattern: reverts the sprite under the key that GetSlicedSpriteAnimator uses.
		RevertObject("2dSlicedSpriteAnimator", animator.Sprite);
	}

    /// <summary>
    /// 获得一个可播放动画的2d精灵
    /// </summary>
    /// <returns></returns>
    public tk2dSpriteAnimator GetSpriteAnimatior()
    {
        return GetObject("2dSpriteAnimator").GetComponent<tk2dSpriteAnimator>();
    }

    /// <summary>
    /// 回收可以播放动画的2d精灵
    /// </summary>
    /// <param name="animator"></param>
    public void RevertSpriteAnimatior(tk2dSpriteAnimator animator)
    {
        // Reverts the sprite under the "2dSpriteAnimator" key that GetSpriteAnimatior uses.
        RevertObject("2dSpriteAnimator", animator.Sprite);
    }
}
