using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of instances per short path: the asset of a path is loaded once from its bundle, instances
/// are made from it, and instances taken back wait inactive under the pool root for reuse.
/// </summary>
public abstract class WMultInstancePool : WLogic
{
    //短路径对应的已加载资源
    private Dictionary<string, Object> _path2Asset = new Dictionary<string, Object>();
    //短路径对应的空闲实例
    private Dictionary<string, List<Object>> _path2FreeList = new Dictionary<string, List<Object>>();
    //本池创建的实例对应的短路径
    private Dictionary<Object, string> _instance2Path = new Dictionary<Object, string>();

    private Transform _root;
    /// <summary>
    /// Parent of the free instances, made on first use.
    /// </summary>
    protected Transform root
    {
        get
        {
            if (_root == null)
            {
                _root = new GameObject(GetType().Name).transform;
            }
            return _root;
        }
    }

    /// <summary>
    /// Makes sure count free instances of the path are ready.
    /// </summary>
    public void Preload(string shortPath, uint count = 1)
    {
        string key = GetPoolPath(shortPath);
        Object asset = GetAsset(key);
        if (asset == null)
        {
            return;
        }
        List<Object> freeList = GetFreeList(key);
        while (freeList.Count < count)
        {
            Object obj = NewInstance(key, asset);
            Park(obj);
            freeList.Add(obj);
        }
    }

    /// <summary>
    /// Hands out a free instance, or a new one, through the callback at once (null when the asset
    /// is missing).
    /// </summary>
    public void GetObjectNoSync(string shortPath, AssetLoadCallBack callback = null, params object[] args)
    {
        string key = GetPoolPath(shortPath);
        Object obj = null;
        Object asset = GetAsset(key);
        if (asset != null)
        {
            List<Object> freeList = GetFreeList(key);
            if (freeList.Count > 0)
            {
                obj = freeList[freeList.Count - 1];
                freeList.RemoveAt(freeList.Count - 1);
            }
            else
            {
                obj = NewInstance(key, asset);
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.transform.SetParent(null);
                go.SetActive(true);
            }
        }
        if (callback != null)
        {
            callback(shortPath, obj, args);
        }
    }

    /// <summary>
    /// Takes an instance back for reuse; objects this pool did not make are destroyed.
    /// </summary>
    public void RetrieveObject(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        string key;
        if (_instance2Path.TryGetValue(obj, out key))
        {
            Park(obj);
            GetFreeList(key).Add(obj);
        }
        else
        {
            Object.Destroy(obj);
        }
    }

    /// <summary>
    /// Destroys the free instances; the loaded assets are kept.
    /// </summary>
    public override void DoClean()
    {
        base.DoClean();
        foreach (var freeList in _path2FreeList.Values)
        {
            foreach (var obj in freeList)
            {
                _instance2Path.Remove(obj);
                if (obj != null)
                {
                    Object.Destroy(obj);
                }
            }
            freeList.Clear();
        }
    }

    /// <summary>
    /// Called once for each asset loaded, with the asset itself.
    /// </summary>
    protected virtual void OnAssetLoadBack(string shortPath, Object asset)
    {
    }

    /// <summary>
    /// The key the path is pooled under.
    /// </summary>
    protected virtual string GetPoolPath(string shortPath)
    {
        return shortPath;
    }

    /// <summary>
    /// Reads the asset of the path from its bundle.
    /// </summary>
    protected virtual Object LoadAsset(string shortPath)
    {
        return WSingleAssetPool.LoadBundleAsset<GameObject>(shortPath);
    }

    protected virtual Object CreateInstance(Object asset)
    {
        return Object.Instantiate(asset);
    }

    private Object GetAsset(string shortPath)
    {
        Object asset;
        if (!_path2Asset.TryGetValue(shortPath, out asset))
        {
            asset = LoadAsset(shortPath);
            if (asset != null)
            {
                _path2Asset[shortPath] = asset;
                OnAssetLoadBack(shortPath, asset);
            }
        }
        return asset;
    }

    private List<Object> GetFreeList(string shortPath)
    {
        List<Object> freeList;
        if (!_path2FreeList.TryGetValue(shortPath, out freeList))
        {
            freeList = new List<Object>();
            _path2FreeList.Add(shortPath, freeList);
        }
        // Instances destroyed from outside are dropped.
        freeList.RemoveAll(obj => obj == null);
        return freeList;
    }

    private Object NewInstance(string shortPath, Object asset)
    {
        Object obj = CreateInstance(asset);
        _instance2Path[obj] = shortPath;
        return obj;
    }

    private void Park(Object obj)
    {
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.SetActive(false);
            go.transform.SetParent(root);
        }
    }
}
