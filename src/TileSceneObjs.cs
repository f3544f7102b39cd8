/*
 * Holds the scene objects on one stage tile in insertion order, with no duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

/** Stage内部类 */
public class TileSceneObjs
{
    public List<SceneObj> sceneObjs
    {
        // Returns the live list, not a copy, so callers' changes affect the tile.
        get { return mListSceneObj; }
    }

    /// <summary>
    /// Returns false and changes nothing when the object is already on the tile.
    /// </summary>
    public bool AddSceneObj(SceneObj _sceneObj)
    {
        if (!mListSceneObj.Contains(_sceneObj))
        {
            mListSceneObj.Add(_sceneObj);
            return true;
        }
        return false;
    }

    public bool RemoveSceneObj(SceneObj _sceneObj)
    {
        return mListSceneObj.Remove(_sceneObj);
    }

    public void Clear()
    {
        mListSceneObj.Clear();
    }

    /// <summary>
    /// Returns the earliest added object, or null for an empty tile.
    /// </summary>
    public SceneObj GetOneSceneObj()
    {
        if (mListSceneObj.Count > 0)
        {
            return mListSceneObj[0];
        }
        return null;
    }

    /// <summary>
    /// Returns the first object of the given type in insertion order, or null.
    /// </summary>
    public SceneObj GetSceneObjByType(SceneObjType _sceneObjType)
    {
        for (int i = 0; i < mListSceneObj.Count; i++)
        {
            if (mListSceneObj[i].sceneObjType == _sceneObjType)
            {
                return mListSceneObj[i];
            }
        }
        return null;
    }
    public List<SceneObj> mListSceneObj = new List<SceneObj>();   // SceneObj列表
}
