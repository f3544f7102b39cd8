/*
 * Registers each instance in a static map under its GameObject name and, in Awake, moves its
 * inspector-assigned objects into a lookup keyed by object name. Load finds an object by name on
 * one instance, while the static methods find or destroy a registered instance by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PreLoadObj : MonoBehaviour
{
    private void Awake()
    {
        // A later instance with the same name replaces the earlier entry, and among the loaded
        // objects a repeated name keeps the last one.
        preloadObj[gameObject.name] = this;
        for (int i = 0; i < loadObj.Count; i++)
        {
            objDic[loadObj[i].name] = loadObj[i];
        }
        loadObj.Clear();
    }

    public List<UnityEngine.Object> loadObj = new List<UnityEngine.Object>();

    private Dictionary<string, UnityEngine.Object> objDic = new Dictionary<string, UnityEngine.Object>();

    private static Dictionary<string, PreLoadObj> preloadObj = new Dictionary<string, PreLoadObj>();

    public UnityEngine.Object Load(string _name)
    {
        UnityEngine.Object _obj = null;
        objDic.TryGetValue(_name, out _obj);
        return _obj;
    }

    public static void Destroy(string _name)
    {
        if (preloadObj.ContainsKey(_name))
        {
            GameObject.Destroy(preloadObj[_name].gameObject);
        }
    }

    public static PreLoadObj GetPreLoadObj(string _name)
    {
        PreLoadObj _obj = null;
        preloadObj.TryGetValue(_name, out _obj);
        return _obj;
    }
}
