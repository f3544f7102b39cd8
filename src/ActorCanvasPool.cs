/*
 * Keeps a single, lazily created pool of ActorCanvas components that are instantiated from prefabs
 * under Resources. A pooled actor is reset on reuse: its transform, its model root's tilt and
 * offset, its active state and its data. When it is returned it is moved under the cache root and
 * hidden. UpdatePool empties the pool entries beyond limitNum and, in the secret area stage,
 * unloads unused assets at most once a minute.
 */
using UnityEngine;

/// <summary>
/// 角色池
/// </summary>
public class ActorCanvasPool : ObjectPool<ActorCanvas>
{
    private static ActorCanvasPool mInstance;
    public static ActorCanvasPool Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ActorCanvasPool();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Loads the prefab at the path as a GameObject, instantiates it and returns its ActorCanvas
    /// component. If no prefab exists, it logs an error and returns null.
    /// </summary>
    protected override ActorCanvas OnCreateObject(string _path)
    {
        Object _object = Resources.Load<GameObject>(_path);
        if (_object != null)
        {
            return (Object.Instantiate(_object) as GameObject).GetComponent<ActorCanvas>();
        }

        Debuger.LogError("Can not find the _path = " + _path);
        return default(ActorCanvas);
    }

    protected override void OnResumeObject(ActorCanvas _object)
    {
        //重置状态信息
        _object.transform.localScale = Vector3.one;
        _object.transform.localRotation = Quaternion.identity;
        _object.transform.localPosition = Vector2.zero;
        // Detaching here takes the reused actor out from under the cache root that OnRevertObject
        // put it in.
        _object.transform.parent = null;
        // The model root is put back to a fixed tilt of -22.5 degrees around X, with zero offset
        // and unit scale, every time the actor is reused.
        _object.fbxRoot.localRotation = Quaternion.Euler(-22.5f, 0f, 0f);
        _object.fbxRoot.localPosition = Vector3.zero;
        _object.fbxRoot.localScale = Vector3.one;
        _object.actorFBX.localPosition = Vector3.zero;
        if (_object.weaponPoint != null)
            _object.weaponPoint.gameObject.SetActive(true);

        Utils.SetActive(_object.transform, true);
        _object.ResetData();
        _object.SetLayer(0);
        _object.ResetData();
    }

    protected override void OnRevertObject(ActorCanvas _object)
    {
        // While in the pool, the object sits under cacheRoot and is inactive until OnResumeObject
        // detaches it and turns it back on.
        _object.transform.parent = cacheRoot.transform;
        if (_object.weaponPoint != null)
            _object.weaponPoint.gameObject.SetActive(true);
        Utils.SetActive(_object.transform, false);
    }

    protected override void OnDestoryObject(ActorCanvas _object)
    {
        GameObject.Destroy(_object.gameObject);
    }

    /// <summary>
    /// Real time of the last UnloadUnusedAssets call. It starts at 0, so the first unload can
    /// happen once 60 seconds have passed since startup.
    /// </summary>
    private float mLastTime;
    /// <summary>
    /// Trimming runs only when the list holds at least limitNum entries. For example, with limitNum
    /// 3 and five entries, every cached object in entries 3 and 4 is dequeued and destroyed, and
    /// each one lowers rate and nowNum by one. Entries 0 to 2, and the emptied entries themselves,
    /// stay in the list.
    /// </summary>
    public override void UpdatePool()
    {
        if (mList.Count >= limitNum)
        {
            for (int i = limitNum; i < mList.Count; i++)
            {
                while (mList[i].count > 0)
                {
                    ActorCanvas _object = mList[i].Dequeue();
                    OnDestoryObject(_object);
                    --mList[i].rate;
                    --nowNum;
                }
            }
            if (PlayerStage.Instance != null && PlayerStage.Instance.stageType == StageType.SecretAreaStage)
            {
                // This throttles the costly Resources.UnloadUnusedAssets to at most once per 60
                // seconds of real time while the secret area stage is running.
                if (Time.realtimeSinceStartup - mLastTime >= 60f)
                {
                    mLastTime = Time.realtimeSinceStartup;
                    Resources.UnloadUnusedAssets();
                }
            }
        }
    }
}
