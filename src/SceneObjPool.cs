/*
 * Reuses SceneObj instances by type, keeping one list per SceneObjType in a static dictionary. Mob
 * and Slave are never pooled and are always built fresh. Every other type is taken from the front
 * of its list, or created by reflection when the list is empty. ReplacePool resets an object
 * before storing it, and GetSceneObjCount and GetSceneDic report on the stored lists.
 */
using System;
using System.Collections.Generic;

public class SceneObjPool
{
    public static SceneObj GetSceneObj(SceneObjType _sceneObjType)
    {
        if (_sceneObjType == SceneObjType.Mob || _sceneObjType == SceneObjType.Slave)
        {
            // Type.GetType looks up the class by the enum name, so every SceneObjType value used
            // here must match a class name in this assembly.
            return Activator.CreateInstance(Type.GetType(_sceneObjType.ToString())) as SceneObj;
        }
        List<SceneObj> mPool = null;
        if (sceneObjPools.TryGetValue((int)_sceneObjType, out mPool) && mPool.Count > 0)
        {
            // Objects leave from the front, so the one stored longest ago is reused first.
            SceneObj mSceneObj = mPool[0];
            mPool.RemoveAt(0);
            return mSceneObj;
        }
        else
        {
            return Activator.CreateInstance(Type.GetType(_sceneObjType.ToString())) as SceneObj;
        }
    }

    public static void ReplacePool(SceneObj _sceneObj)
    {
        // Mob and Slave objects are dropped rather than stored, which matches GetSceneObj never
        // taking them from the pool.
        if (_sceneObj.sceneObjType != SceneObjType.Mob && _sceneObj.sceneObjType != SceneObjType.Slave)
        {
            List<SceneObj> mPool = null;
            if (sceneObjPools.TryGetValue((int)_sceneObj.sceneObjType, out mPool))
            {
                _sceneObj.ResetData();
                mPool.Add(_sceneObj);
            }
            else
            {
                mPool = new List<SceneObj>();
                // A missing list is created on the first return of that type.
                sceneObjPools[(int)_sceneObj.sceneObjType] = mPool;
                _sceneObj.ResetData();
                mPool.Add(_sceneObj);
            }
        }
    }

	/// <summary>
	/// 获得 当前对象池中的对象数量
	/// </summary>
	/// <returns>The scene object count.</returns>
	public static int GetSceneObjCount()
	{
		int mCount = 0;
		foreach (var item in sceneObjPools)
		{
			mCount += item.Value.Count;
		}
		return mCount;
	}

	/// <summary>
	/// 得到 当前的 场景物体对象池
	/// </summary>
	/// <returns>The scene dic.</returns>
	public static Dictionary<int, List<SceneObj>> GetSceneDic()
	{
		// Returns the live dictionary itself, so changes made by the caller affect the pool
		// directly.
		return sceneObjPools;
	}

    private static Dictionary<int, List<SceneObj>> sceneObjPools = new Dictionary<int, List<SceneObj>>();
}
