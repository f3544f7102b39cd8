/*
 * Keeps a single, lazily created pool of LightningBolt components instantiated from Resources
 * prefabs. A reused bolt gets its transform reset to unit scale, no rotation and the world origin.
 * A returned bolt is moved under cacheRoot, loses its Source and Destination references and has
 * its data reset.
 */
using UnityEngine;

public class LightningBoltPool : ObjectPool<LightningBolt>
{
    private static LightningBoltPool mInstance;
    public static LightningBoltPool Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new LightningBoltPool();
            }
            return mInstance;
        }
    }

    protected override LightningBolt OnCreateObject(string _path)
    {
        // Instantiates the prefab at the path and returns its LightningBolt component.
        return (Object.Instantiate(Resources.Load(_path)) as GameObject).GetComponent<LightningBolt>();
    }

    protected override void OnResumeObject(LightningBolt _object)
    {
        //重置状态信息
        _object.transform.localScale = Vector3.one;
        _object.transform.localRotation = Quaternion.identity;
        _object.transform.localPosition = Vector2.zero;
        // World position is set after local position, so the bolt ends at the world origin even
        // while it is still parented under cacheRoot.
        _object.transform.position = Vector3.zero;
    }

    protected override void OnRevertObject(LightningBolt _object)
    {
        _object.transform.parent = cacheRoot.transform;
        _object.transform.position = Vector3.zero;
        // Clearing the endpoints stops a pooled bolt from keeping references to objects from its
        // last use.
        _object.Source = null;
        _object.Destination = null;
        _object.ResetData();
    }

    protected override void OnDestoryObject(LightningBolt _object)
    {
        GameObject.Destroy(_object.gameObject);
    }
}
