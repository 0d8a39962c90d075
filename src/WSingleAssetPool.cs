using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool that keeps one loaded asset per short path and hands the same asset out on every request.
/// </summary>
public abstract class WSingleAssetPool : WLogic
{
    //短路径对应的已加载资源
    protected Dictionary<string, Object> _path2Asset = new Dictionary<string, Object>();

    public void Preload(string shortPath)
    {
        GetObjectNoSync(shortPath);
    }

    /// <summary>
    /// Loads the asset on the first request and calls back at once, with null when it is missing.
    /// </summary>
    public void GetObjectNoSync(string shortPath, AssetLoadCallBack callback = null, params object[] args)
    {
        Object asset;
        if (!_path2Asset.TryGetValue(shortPath, out asset))
        {
            asset = LoadAsset(shortPath);
            if (asset != null)
            {
                _path2Asset[shortPath] = asset;
            }
        }
        if (callback != null)
        {
            callback(shortPath, asset, args);
        }
    }

    /// <summary>
    /// Reads the asset of this pool's kind from the bundle of the short path.
    /// </summary>
    protected abstract Object LoadAsset(string shortPath);

    /// <summary>
    /// Loads the first asset of type T from the bundle file at PACK_ASSET_ROOT_PATH + shortPath.
    /// </summary>
    public static T LoadBundleAsset<T>(string shortPath) where T : Object
    {
        AssetBundle bundle = AssetBundle.LoadFromFile(ClientConfig.PACK_ASSET_ROOT_PATH + shortPath);
        // A missing file gives null; the engine logs the error.
        if (bundle == null)
        {
            return null;
        }
        T[] assets = bundle.LoadAllAssets<T>();
        bundle.Unload(false);
        if (assets.Length == 0)
        {
            Debug.LogError("资源包中没有 " + typeof(T).Name + " 资源 " + shortPath);
            return null;
        }
        return assets[0];
    }
}
