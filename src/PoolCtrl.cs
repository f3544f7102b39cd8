/*
 * Maps pooled objects to the pool name and path they came from, so that a caller can return an
 * object while holding only the object itself. RecordPool stores the first record for an object
 * and ignores any later ones. Revert looks up the record, removes it and dispatches by the string
 * name to the matching pool's RevertObject.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Stores the pool's name and the resource path the object was created from.
/// </summary>
public struct PoolRecord
{
    public string poolType;
    public string path;
    public PoolRecord(string _poolType, string _path)
    {
        poolType = _poolType;
        path = _path;
    }
}

public static class PoolCtrl
{
    private static Dictionary<Object, PoolRecord> poolRecord = new Dictionary<Object, PoolRecord>();

    public static void RecordPool(Object _obj, string _poolType, string _path)
    {
        if (!poolRecord.ContainsKey(_obj))
        {
            poolRecord[_obj] = new PoolRecord(_poolType, _path);
        }
    }

    public static void Revert(Object _obj)
    {
        // Unity's overloaded equality also treats destroyed objects as null, so those return here.
        if (_obj == null)
            return;
        if (poolRecord.ContainsKey(_obj))
        {
            string _type = poolRecord[_obj].poolType;
            string _path = poolRecord[_obj].path;
            // The record is removed before dispatch. A second Revert on the same object therefore
            // does nothing until the object is recorded again.
            poolRecord.Remove(_obj);
            // The poolType string must match a case label exactly, such as "ParticlePool". For any
            // other name, the record is dropped and no pool receives the object.
            switch (_type)
            {
                case "GameObjectPool":
                    GameObjectPool.Instance.RevertObject(_path, _obj as GameObject);
                    break;
                case "ActorCanvasPool":
                    ActorCanvasPool.Instance.RevertObject(_path, _obj as ActorCanvas);
                    break;
                case "SpriteAnimCanvasPool":
                    SpriteAnimCanvasPool.Instance.RevertObject(_path, _obj as SpriteAnimCanvas);
                    break;
                case "SpriteCanvasPool":
                    SpriteCanvasPool.Instance.RevertObject(_path, _obj as SpriteCanvas);
                    break;
                case "UIHeadPool":
                    UIHeadPool.Instance.RevertObject(_path, _obj as UIHeadBase);
                    break;
                case "ParticlePool":
                    ParticlePool.Instance.RevertObject(_path, _obj as ParticleCtrl);
                    break;
                case "LightningBoltPool":
                    LightningBoltPool.Instance.RevertObject(_path, _obj as LightningBolt);
                    break;
            }
        }
    }
}
