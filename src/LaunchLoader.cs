/*
 * Startup loader that queues four batches on the multi-batch loader before entering it: manifests,
 * shaders, static sheet data, then atlases and game objects. The shader and sheet batches read the
 * per-manifest bundle name lists held by WMainfestPool, so they rely on the manifests being
 * loaded. They pick bundles by file suffix and start each load without waiting for its result.
 */
using System;
using System.Linq;

using UnityAssetBundle;

using UnityEngine;

public class LaunchLoader : WMultBatchLoader
{
    public LaunchLoader()
    {
    }
    /// <summary>
    /// 加载所有资源
    /// </summary>
    public override bool Enter(params object[] args)
    {
        // The four float weights sum to 1.0: 0.1 + 0.3 + 0.4 + 0.2.
        AddLoader(new WBatchLoader(0.1f, LoadAllMainfest));
        AddLoader(new WBatchLoader(0.3f, LoadAllShader));
        AddLoader(new WBatchLoader(0.4f, LoadAllStaticData));
        AddLoader(new WBatchLoader(0.2f, LoadOthers));
        if (base.Enter(args))
        {
            return true;
        }
        return false;
    }

    #region 启动加载动作
    private void LoadAllMainfest()
    {
        WEntry.instance.GetLogic<WMainfestPool>().PreLoadAllManifest();
    }
    private void LoadAllShader()
    {
        //预加载所有shader
        string fileSuffix = WDefine.SHADER_SUFFIX + WGlobal.ABBundlSuffix;
        // Project keys are gathered into a list first; a project with no manifest, or a manifest
        // with no bundle name list, is skipped.
        var projects = WTools.ToDynList<EResourcesProject>(WEntry.instance.GetLogic<WMainfestPool>().project2manifest.Keys);
        for (int j = 0, len = projects.Count; j < len; j++)
        {
            EResourcesProject project = projects[j];
            if (WEntry.instance.GetLogic<WMainfestPool>().project2manifest.TryGetValue(project, out var mani) && mani != null &&
                WEntry.instance.GetLogic<WMainfestPool>().manifest2allbundlenames.TryGetValue(mani, out var bundleNames))
            {
                for (int i = 0, len2 = bundleNames.Length; i < len2; i++)
                {
                    string bundlePath = WTools.GetAssetPathPrefix(project) + "/" + bundleNames[i];
                    if (bundleNames[i].EndsWith(fileSuffix))
                    {
                        // GetObjectNoSync is called only to start the load; its return value is
                        // discarded.
                        WEntry.instance.GetLogic<WShaderPool>().GetObjectNoSync(bundlePath);//预加载所有shader
                    }
                }
            }
        }
    }
    private void LoadAllStaticData()
    {
        //预加载所有STData
        string cmpCond = WGlobal.XlsxFloderName.ToLower();
        string fileSuffix = ".asset" + WGlobal.ABBundlSuffix;
        // Only the Resources project is searched. The indexer is used without TryGetValue, so that
        // key must exist; a null manifest skips the batch.
        var reousrcesManifest = WEntry.instance.GetLogic<WMainfestPool>().project2manifest[EResourcesProject.Resources];
        if (reousrcesManifest != null)
        {
            var bundleNames = WEntry.instance.GetManager<WPoolManager>().GetLogic<WMainfestPool>().manifest2allbundlenames[reousrcesManifest];
            foreach (var itemPath in bundleNames)
            {
                // Sheet bundles are matched by a plain substring test on the lowercased
                // spreadsheet folder name, plus the .asset and bundle suffix ending.
                if (itemPath.Contains(cmpCond) && itemPath.EndsWith(fileSuffix))
                {
                    WEntry.instance.GetLogic<WSheetDataPool>().GetObjectNoSync(WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/" + itemPath);//预加载所有STData
                }
            }
        }
    }
    /// <summary>
    /// Atlas loads started here are stored by type in GameAtlasPool as each one completes.
    /// </summary>
    private void LoadOthers()
    {
        //加载所有UI图集
        WEntry.instance.GetLogic<GameAtlasPool>().PreloadAllAtlast();
        //预加载Actor
        WEntry.instance.GetLogic<WGameObjectPool>().Preload("", 100u);
    }
    #endregion
}
