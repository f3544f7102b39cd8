/*
 * Keeps a lightning-bolt visual between every pair of Electricity objects that share a row or
 * column and are not blocked. Each registered object gets a BoltPath per aligned partner, shared
 * by both ends and stored once in poltPath. Moving an object, or adding or removing an obstacle,
 * re-evaluates the paths. A conductive path then gets a pooled LightningBolt; any other path
 * returns its bolt to the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
//高压器件通讯器管理器
public class LightningBoltPathCtrl  {
    TileMapManager tileMapManager;
    /// <summary>
    /// Registered movers and every live path between them; FindLightningBolt keeps one path per
    /// pair.
    /// </summary>
    List<Electricity> electricitys = new List<Electricity>();
    List<BoltPath> poltPath = new List<BoltPath>();
    public LightningBoltPathCtrl(TileMapManager _tileMapManager)
    {
        tileMapManager = _tileMapManager;
    }
    /// <summary>
    /// A repeat registration is ignored, so the coordinate handler is not subscribed twice.
    /// </summary>
    public void AddMover(Electricity _electricity)
    {
        if (electricitys.Contains(_electricity) == false)
        {
            electricitys.Add(_electricity);
            _electricity.coordinateChange += MoverTileChange;
            CreateBoltPath(_electricity);
        }
    }

    public void RemoverMover(Electricity _electricity)
    {
        electricitys.Remove(_electricity);
        RemoverBoltPath(_electricity);
    }
    /// <summary>
    /// Every path is offered the object, and AddObscured ignores it unless it sits between that
    /// path's endpoints. Each path's bolt is then created or released to match conductive.
    /// </summary>
    public void AddObscuredJudgeBoltRelease(SceneObj _sceneObj)
    {        
        for (int i = 0; i < poltPath.Count; i++)
        {
            poltPath[i].AddObscured(_sceneObj);
            if (poltPath[i].conductive == true)
            {
                CreateBolt(poltPath[i]);                                
            }
            else
            {
                RemoverBolt(poltPath[i]);
            }
        }
    }
    public void RemoverObscuredJudgeBoltRelease(SceneObj _sceneObj)
    {
        for (int i = 0; i < poltPath.Count; i++)
        {
            // RemoveObscured ignores objects the path never held, so every path can safely be
            // re-evaluated.
            poltPath[i].RemoveObscured(_sceneObj);
            if (poltPath[i].conductive == true)
            {
                CreateBolt(poltPath[i]);              
            }
            else
            {
                RemoverBolt(poltPath[i]);
            }
        }
    }
    void CreateBoltPath(Electricity _electricity)
    {
        for (int i = 0; i < electricitys.Count; i++)
        {
            if (electricitys[i] != _electricity)
            {
                // Aligned partners only. For a new path, the already-registered object becomes the
                // source and the given one the destination.
                if ((electricitys[i].xPos == _electricity.xPos) || (electricitys[i].yPos == _electricity.yPos))
                {
                    // Reuses a path already made from either end, so one pair never gets two
                    // paths.
                    BoltPath boltPath = FindLightningBolt(electricitys[i], _electricity);
                    if (boltPath == null)
                    {
                        boltPath = new BoltPath(electricitys[i], _electricity);
                        // PerfectObscured runs only for a new path; a reused path keeps its
                        // current blocker list.
                        boltPath.PerfectObscured();
                        poltPath.Add(boltPath);
                    }
                    _electricity.AddBoltPath(boltPath);
                    electricitys[i].AddBoltPath(boltPath);
                    if (boltPath.conductive== true)
                    {
                        CreateBolt(boltPath);
                    }
                    else
                    {
                        RemoverBolt(boltPath);
                    }
                }
            }
        }
    }

   /// <summary>
   /// Matches a path regardless of which endpoint is the source.
   /// </summary>
   BoltPath FindLightningBolt(Electricity _source,Electricity _destination)
    {
       return poltPath.Find(delegate(BoltPath a)
        {
            return (a.source == _source && a.destination == _destination)
            || (a.destination == _source && a.source == _destination);
        });
    }
    /// <summary>
    /// Drops the paths this move broke by leaving the row or column and releases their bolts, then
    /// builds paths for any new alignments.
    /// </summary>
    void MoverTileChange(SceneObj _sceneobj, int _lastX, int _lastY)
    {
        Electricity electricity = _sceneobj as Electricity;
        int i = 0;
        // The index advances only when nothing was removed, since RemoveAt shifts the next path
        // into slot i.
        while (i < electricity.boltPaths.Count)
        {
            if (electricity.boltPaths[i].CanBoltPath() == false)
            {
                poltPath.Remove(electricity.boltPaths[i]);
                RemoverBolt(electricity.boltPaths[i]);
                electricity.boltPaths.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        CreateBoltPath(electricity);
    }
    /// <summary>
    /// Removes a path from the mover's list and from poltPath, and returns its bolt to the pool,
    /// only when its endpoints are no longer aligned.
    /// </summary>
    void RemoverBoltPath(Electricity _electricity)
    {
        int i = 0;
        while (i < _electricity.boltPaths.Count)
        {
            if (_electricity.boltPaths[i].CanBoltPath() == false)
            {
                poltPath.Remove(_electricity.boltPaths[i]);
                RemoverBolt(_electricity.boltPaths[i]);
                _electricity.boltPaths.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }
	void CreateBolt(BoltPath _boltPath)
    {
        // A path keeps its bolt until RemoverBolt runs; an existing bolt is only re-parented and
        // re-aimed.
        if (_boltPath.lightningbolt == null)
        {
            _boltPath.lightningbolt = LightningBoltPool.Instance.GetObject("Prefabs/LightningBolt/LightningBolt");
           
        }
        _boltPath.lightningbolt.transform.parent = tileMapManager.tileMap.transform;
        _boltPath.lightningbolt.transform.position = Vector3.zero;
        _boltPath.lightningbolt.Source= _boltPath.source.sendPoint;
		_boltPath.lightningbolt.Destination = _boltPath.destination.sendPoint;
        _boltPath.lightningbolt.SetHighLayer(CanvasWeight.Weight1);
    }
	void RemoverBolt(BoltPath _boltPath)
    {
        if (_boltPath.lightningbolt != null)
        {
            LightningBoltPool.Instance.RevertObject("Prefabs/LightningBolt/LightningBolt",_boltPath.lightningbolt, true);
            // Cleared so the next CreateBolt fetches a fresh object from the pool.
            _boltPath.lightningbolt = null;
        }
    }

   /// <summary>
   /// Normalising the grid difference leaves a unit axis vector for aligned objects, e.g. (2,3) to
   /// (2,7) gives (0,1), which is Forward. Diagonal or identical positions fall through to
   /// Backward.
   /// </summary>
   MoveDirection BoltDirection(Electricity _start, Electricity _end)
    {
        Vector2 direction = new Vector2(_end.xPos, _end.yPos) - new Vector2(_start.xPos, _start.yPos);
        direction = direction.normalized;
        if (direction.x == 0.0f && direction.y == 1.0f)
        {
            return MoveDirection.Forward;
        }
        else if (direction.x == 0.0f && direction.y == -1.0f)
        {
            return MoveDirection.Backward;
        }
        else if (direction.x == 1.0f && direction.y == 0.0f)
        {
            return MoveDirection.Right;
        }
        else if (direction.x == -1.0f && direction.y == 0.0f)
        {
            return MoveDirection.Left;
        }
        return MoveDirection.Backward;
    }	
}
