using UnityEngine;

/// <summary>
/// Keeps the loaded sheets (ScriptableObject tables), one per short path.
/// </summary>
public class WSheetDataPool : WSingleAssetPool
{
    /// <summary>
    /// The loaded sheet of type T. With no path, a sheet not loaded yet is read from its
    /// conventional bundle, e.g. bundle_resources/assets/wxlsxassets/blocksheetdata.asset.bundle.
    /// </summary>
    public T GetSheet<T>(string path = "") where T : ScriptableObject
    {
        if (string.IsNullOrEmpty(path))
        {
            foreach (var asset in _path2Asset.Values)
            {
                if (asset is T)
                {
                    return (T)asset;
                }
            }
            path = WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/" + WDefine.sheet_data_root.ToLower() + "/" + typeof(T).Name.ToLower() + ".asset" + WGlobal.ABBundlSuffix;
        }
        T sheet = null;
        GetObjectNoSync(path, (shortPath, asset, args) => { sheet = asset as T; });
        return sheet;
    }

    protected override Object LoadAsset(string shortPath)
    {
        ScriptableObject sheet = LoadBundleAsset<ScriptableObject>(shortPath);
        if (sheet != null)
        {
            Debug.Log("加载数据表 " + sheet.GetType().Name + " " + shortPath);
        }
        return sheet;
    }
}
