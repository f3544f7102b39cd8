/*
 * A singleton pool of SpriteAnimCanvas objects keyed by Resources prefab path, supplying the
 * create, resume, revert and destroy hooks for ObjectPool. A reverted canvas is parked inactive
 * under cacheRoot with its colour, callbacks, animator clip and events, data and collider trigger
 * flag reset. A canvas taken again is detached, set to identity transform and activated.
 */
using UnityEngine;


public class SpriteAnimCanvasPool : ObjectPool<SpriteAnimCanvas>
{
    static SpriteAnimCanvasPool mInstance = null;
    /// <summary>
    /// "new" hides the base Instance so callers get this pool type. It is created lazily on first
    /// access.
    /// </summary>
    public static new SpriteAnimCanvasPool Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new SpriteAnimCanvasPool();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// The prefab at the path must carry a SpriteAnimCanvas component.
    /// </summary>
    protected override SpriteAnimCanvas OnCreateObject(string _path)
    {
        GameObject go = Resources.Load<GameObject>(_path);
        return Object.Instantiate(go).GetComponent<SpriteAnimCanvas>();
    }

    protected override void OnResumeObject(SpriteAnimCanvas _object)
    {
        _object.transform.localScale = Vector3.one;
        _object.transform.localRotation = Quaternion.identity;
        _object.transform.localPosition = Vector2.zero;
        _object.transform.parent = null;
        Utils.SetActive(_object.transform, true);
    }

    protected override void OnRevertObject(SpriteAnimCanvas _object)
    {
        _object.transform.parent = cacheRoot.transform;
        Utils.SetActive(_object.transform, false);
        _object.color = Color.white;
        _object.triggerEnter = null;
        _object.triggerStay = null;
        _object.triggerExit = null;
        _object.spriteChanged = null;
        // The clip and both animator callbacks are cleared so that the next user does not receive
        // the previous owner's events.
        _object.spriteAnimator.currentClip = null;
        _object.spriteAnimator.AnimationCompleted = null;
        _object.spriteAnimator.AnimationEventTriggered = null;
        _object.ResetData();

        Collider collider = _object.GetCollider();
        if(collider != null)
        {
            collider.isTrigger = false;
        }
    }

    protected override void OnDestoryObject(SpriteAnimCanvas _object)
    {
        Object.Destroy(_object.gameObject);
    }

    public SpriteAnimCanvas GetSpriteAnimCanvas()
    {
        return GetObject("Prefabs/SpriteCanvas/SpriteAnimCanvas");
    }

    /// <summary>
    /// Reverts under the same path string that GetSpriteAnimCanvas gets with.
    /// </summary>
    public void RevertSprite(SpriteAnimCanvas animCanvas)
    {
        RevertObject("Prefabs/SpriteCanvas/SpriteAnimCanvas", animCanvas);
    }
}
