/*
 * Represents a straight link between two Electricity endpoints on a shared column or row and
 * tracks the scene objects strictly between them. PerfectObscured fills that list from the tile
 * map, AddObscured and RemoveObscured keep it current, and conductive reads it to decide whether
 * the link carries current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
//高压线路径
public class BoltPath
{
	public Electricity source;
	public Electricity destination;
    public LightningBolt lightningbolt;
    /// <summary>
    /// Interior blockers only; the endpoints' own cells are never scanned.
    /// </summary>
    List<SceneObj> obscured= new List<SceneObj>();
    public BoltPath(Electricity _source, Electricity _destination)
    {
        source = _source;
        destination = _destination;
    }
    /// <summary>
    /// Checks only interior cells: endpoints at y 2 and y 6 in one column give y 3, 4 and 5, and
    /// adjacent endpoints give none. Diagonal endpoints match neither branch and leave the list
    /// untouched.
    /// </summary>
    public void PerfectObscured()
    {
        if (source.xPos == destination.xPos)
        {
            int min = Mathf.Min(source.yPos, destination.yPos);
            int max = Mathf.Max(source.yPos, destination.yPos);
            for (int i = min + 1; i <= max - 1; i++)
            {
                var obj = PlayerStage.tileMapMng.GetSceneObj(3, source.xPos, i);
                if (obj != null)
                {
                    if (!obscured.Contains(obj))
                    {
                        obscured.Add(obj);
                    }
                }
            }
        }
        else if (source.yPos == destination.yPos)
        {
            int min = Mathf.Min(source.xPos, destination.xPos);
            int max = Mathf.Max(source.xPos, destination.xPos);
            for (int i = min + 1; i <= max - 1; i++)
            {
                var obj = PlayerStage.tileMapMng.GetSceneObj(3, i, source.yPos);
                if (obj != null)
                {
                    if (!obscured.Contains(obj))
                    {
                        obscured.Add(obj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Distance along the shared axis, e.g. (2,5) to (2,9) gives 4; endpoints on neither a shared
    /// row nor a shared column give 0.
    /// </summary>
    public int pahtLenght
    {
        get
        {
            if (source.xPos == destination.xPos)
            {
                return Mathf.Abs(source.yPos - destination.yPos);
            }
            else if (source.yPos == destination.yPos)
            {
                return Mathf.Abs(source.xPos - destination.xPos);
            }
            else
            {
                return 0;
            }
        }
    }

    public bool conductive
    {
        get
        {
            // True if nothing blocks the path, or if every blocker is a Mob or Gravel.
            return obscured.Count == 0 || Electric();
        }
    }
    public void AddObscured(SceneObj _sceneObj)
    {
        if (source.xPos == destination.xPos&&source.xPos==_sceneObj.xPos)
        {
            int min = Mathf.Min(source.yPos, destination.yPos);
            int max = Mathf.Max(source.yPos, destination.yPos);
            // Only objects strictly between the endpoints on the shared axis are recorded.
            if (_sceneObj.yPos > min && _sceneObj.yPos < max)
            {
                obscured.Add(_sceneObj);
            }
        }
        else if (source.yPos == destination.yPos && source.yPos == _sceneObj.yPos)
        {
            int min = Mathf.Min(source.xPos, destination.xPos);
            int max = Mathf.Max(source.xPos, destination.xPos);
            if (_sceneObj.xPos > min && _sceneObj.xPos < max)
            {
                obscured.Add(_sceneObj);
            }
        }
    }

    public void RemoveObscured(SceneObj _sceneObj)
    {
        // Removes the first matching entry; an object not in the list is ignored.
        obscured.Remove(_sceneObj);
    }

    public bool CanBoltPath()
    {
        return source.xPos==destination.xPos || source.yPos==destination.yPos;
    }

    /// <summary>
    /// Returns false at the first entry that is neither Mob nor Gravel; an empty list yields false,
    /// which conductive handles separately.
    /// </summary>
    bool Electric()
    {
        bool shengdi = false;
        for (int i = 0; i < obscured.Count; i++)
        {
            if (obscured[i].sceneObjType == SceneObjType.Mob||obscured[i].sceneObjType == SceneObjType.Gravel)
            {
                shengdi = true;
            }
            else
            {
                return false;
            }
        }
        return shengdi;
    }
}
