using UnityEngine;

/// <summary>
/// Pool of new empty GameObjects, all under the fake path WDefine.GAMEOBJECT_POOL_ASSET; no bundle is read.
/// </summary>
public class WGameObjectPool : WMultInstancePool
{
    /// <summary>
    /// An empty object at once.
    /// </summary>
    public T GetObjectSync<T>() where T : Object
    {
        T obj = null;
        GetObjectNoSync(WDefine.GAMEOBJECT_POOL_ASSET, (shortPath, asset, args) => { obj = asset as T; });
        return obj;
    }

    protected override string GetPoolPath(string shortPath)
    {
        return WDefine.GAMEOBJECT_POOL_ASSET;
    }

    /// <summary>
    /// There is no asset to load: the pool root stands for it.
    /// </summary>
    protected override Object LoadAsset(string shortPath)
    {
        return root.gameObject;
    }

    protected override Object CreateInstance(Object asset)
    {
        return new GameObject();
    }
}
