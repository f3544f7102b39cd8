using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池基类：按 key（一般为资源路径）分子池缓存对象。
/// GetObject takes a cached object of that key or creates one (OnCreateObject), then resumes it
/// (OnResumeObject); RevertObject puts it back under cacheRoot (OnRevertObject) and then runs
/// UpdatePool. Sub-pools are kept in mList ordered by rate, the number of times their key was asked
/// for, most asked first.
/// </summary>
public abstract class ObjectPool<T> where T : class
{
    public class PoolNode
    {
        public string key;
        public int rate;
        protected Queue<T> mQueue = new Queue<T>();

        public PoolNode(string _key)
        {
            key = _key;
        }

        public int count
        {
            get { return mQueue.Count; }
        }

        public void Enqueue(T _object)
        {
            mQueue.Enqueue(_object);
        }

        public T Dequeue()
        {
            return mQueue.Dequeue();
        }

        public bool Contains(T _object)
        {
            return mQueue.Contains(_object);
        }
    }

    // 子池上限，由子类的 UpdatePool 使用
    public int limitNum = 40;
    // 池创建且仍存在的对象数
    public int nowNum;

    protected List<PoolNode> mList = new List<PoolNode>();
    protected Dictionary<string, PoolNode> mDicNode = new Dictionary<string, PoolNode>();

    private GameObject mCacheRoot;
    // 回收对象的父节点，跨场景保留
    protected GameObject cacheRoot
    {
        get
        {
            if (mCacheRoot == null)
            {
                mCacheRoot = new GameObject(GetType().Name);
                Object.DontDestroyOnLoad(mCacheRoot);
            }
            return mCacheRoot;
        }
    }

    // Unity 的判空：已销毁的对象也算空
    static bool IsNull(T _object)
    {
        return (_object as Object) == null;
    }

    protected abstract T OnCreateObject(string _key);

    protected virtual void OnResumeObject(T _object)
    {
    }

    protected virtual void OnRevertObject(T _object)
    {
    }

    protected virtual void OnDestoryObject(T _object)
    {
    }

    public virtual void UpdatePool()
    {
    }

    public PoolNode GetPoolNode(string _key)
    {
        PoolNode node;
        if (!mDicNode.TryGetValue(_key, out node))
        {
            node = new PoolNode(_key);
            mDicNode.Add(_key, node);
            mList.Add(node);
        }
        return node;
    }

    /// <summary>
    /// Returns null when the object cannot be created. Cached objects destroyed meanwhile (a
    /// destroyed Unity object equals null) are dropped.
    /// </summary>
    public T GetObject(string _key)
    {
        PoolNode node = GetPoolNode(_key);
        ++node.rate;
        // 按使用次数前移
        int idx = mList.IndexOf(node);
        while (idx > 0 && mList[idx - 1].rate < node.rate)
        {
            mList[idx] = mList[idx - 1];
            --idx;
        }
        mList[idx] = node;

        T obj = null;
        while (node.count > 0 && IsNull(obj))
        {
            obj = node.Dequeue();
            if (IsNull(obj))
                --nowNum;
        }
        if (IsNull(obj))
        {
            obj = OnCreateObject(_key);
            if (obj == null)
                return null;
            ++nowNum;
        }
        PoolCtrl.RecordPool(obj as Object, GetType().Name, _key);
        OnResumeObject(obj);
        return obj;
    }

    /// <summary>
    /// _fromPool is false for an object made outside GetObject (ParticlePool.Preload): it is
    /// counted into nowNum here. An object already back in the pool (a head's Complete fires every
    /// frame until it is taken again) is not put back twice.
    /// </summary>
    public void RevertObject(string _key, T _object, bool _fromPool = true)
    {
        if (IsNull(_object) || GetPoolNode(_key).Contains(_object))
            return;
        if (!_fromPool)
            ++nowNum;
        OnRevertObject(_object);
        GetPoolNode(_key).Enqueue(_object);
        UpdatePool();
    }
}
