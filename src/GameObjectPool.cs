/*
 * Keeps a single, lazily created pool of plain GameObjects instantiated from Resources. A reused
 * object is simply activated. A returned object stays active, is moved under cacheRoot, has its
 * local transform reset and has its Animation components re-enabled. Destroying a pooled object
 * destroys the GameObject itself.
 */
using UnityEngine;

/// <summary>
/// UnityEngine.GameObject对象池
/// </summary>
public class GameObjectPool : ObjectPool<GameObject>
{
    private static GameObjectPool mInstance;
    public static GameObjectPool Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameObjectPool();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Returns null and logs an error when nothing is found at the path.
    /// </summary>
    protected override GameObject OnCreateObject(string _path)
    {
        Object _object = Resources.Load(_path);
        if (_object == null)
        {
            Debuger.LogError("Can not find the path = " + _path);
            return null;
        }
        return Object.Instantiate(_object) as GameObject;
    }

    protected override void OnResumeObject(GameObject _object)
    {
        _object.gameObject.SetActive(true);
    }

    protected override void OnRevertObject(GameObject _object)
    {
        // Unlike the other pools, this one keeps the returned object active while it sits under
        // cacheRoot.
        _object.gameObject.SetActive(true);
        _object.transform.parent = cacheRoot.transform;
        _object.transform.localScale = Vector3.one;
        _object.transform.localRotation = Quaternion.identity;
        _object.transform.localPosition = Vector2.zero;
        // Passing true makes GetComponentsInChildren include inactive children, so animations that
        // were disabled during use are all turned back on before the object is handed out again.
        foreach (Animation _anim in _object.GetComponentsInChildren<Animation>(true))
            _anim.enabled = true;
    }

    protected override void OnDestoryObject(GameObject _object)
    {
        GameObject.Destroy(_object);
    }
}
