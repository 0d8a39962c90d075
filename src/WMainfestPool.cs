using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the AssetBundleManifest of each resources project and the bundle names it lists.
/// </summary>
public class WMainfestPool : WSingleAssetPool
{
    /// <summary>
    /// Short path of each project's manifest bundle (a file with no suffix, named after the project folder).
    /// </summary>
    public static Dictionary<EResourcesProject, string> project2manifestPath = new Dictionary<EResourcesProject, string>()
    {
        { EResourcesProject.Resources, WDefine.project_resources_bundle_folder_name + "/" + WDefine.project_resources_bundle_folder_name },
    };
    /// <summary>
    /// Short path of each project's version-info bundle.
    /// </summary>
    public static Dictionary<EResourcesProject, string> project2versionInfoPath = new Dictionary<EResourcesProject, string>()
    {
        { EResourcesProject.Resources, WDefine.project_resources_bundle_folder_name + "/" + WDefine.version_info_asset_bundle_name },
    };

    private Dictionary<EResourcesProject, AssetBundleManifest> _project2manifest = new Dictionary<EResourcesProject, AssetBundleManifest>();
    public Dictionary<EResourcesProject, AssetBundleManifest> project2manifest
    {
        get { return _project2manifest; }
    }

    private Dictionary<AssetBundleManifest, string[]> _manifest2allbundlenames = new Dictionary<AssetBundleManifest, string[]>();
    public Dictionary<AssetBundleManifest, string[]> manifest2allbundlenames
    {
        get { return _manifest2allbundlenames; }
    }

    /// <summary>
    /// Loads every project's manifest; a project whose manifest is missing maps to null.
    /// </summary>
    public void PreLoadAllManifest()
    {
        foreach (var eachProject in project2manifestPath)
        {
            GetObjectNoSync(eachProject.Value, OnManifestLoaded, eachProject.Key);
        }
    }

    private void OnManifestLoaded(string shortPath, Object asset, params object[] args)
    {
        AssetBundleManifest manifest = asset as AssetBundleManifest;
        _project2manifest[(EResourcesProject)args[0]] = manifest;
        if (manifest != null)
        {
            _manifest2allbundlenames[manifest] = manifest.GetAllAssetBundles();
        }
    }

    protected override Object LoadAsset(string shortPath)
    {
        return LoadBundleAsset<AssetBundleManifest>(shortPath);
    }
}
