/*
 * Checks and refreshes the locally cached AssetBundles in two rounds: first from the installed
 * package, then, if the update mode and network allow it, from the remote server. Enter parses the
 * application version into integers and starts the first round of requests. After that, DoUpdate
 * polls the UnityWebRequests in _inChachingWWWList once per frame and acts on the phase held in
 * _checkState. The Cache* helpers reset the progress counters, send one request per project,
 * record which project each request belongs to, and set the next phase. Each round loads version
 * info, checks it against the app version, loads manifests, and then downloads every bundle the
 * manifests list into Unity's cache. A manifest version counter kept in PlayerPrefs is raised
 * before every manifest download, and the last counter known to give a complete set is saved
 * separately.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// 验证或更新AssetBundle状态
/// </summary>
public sealed class WVerifyCacheState : WGameState
{
    // 验证阶段
    enum ECheckState
    {
        /// <summary>
        /// The phases normally run in this order. A rejected pack jumps from the first phase
        /// straight to CachingServerVersionInfo. The server phases may be skipped or cut short
        /// depending on update mode, network state and the server version check. ReCacheServer only
        /// ever leads back to CachingServerManifest.
        /// </summary>
        CachingPackVersionInfo,//开始加载内置资源包的版本资源
        CachingPackManifest,//开始加载内置资源包的资源配置
        CachingPackAssets,//开始加载内置资源包的资源
        CachingServerVersionInfo,//开始加载服务器资源的版本资源
        CachingServerManifest,//开始加载服务器资源的资源配置
        CachingServerAssets,//开始加载服务器资源的资源
        ReCacheServer,//重新加载服务器资源的资源配置
        Complete,//验证/更新完成
    }

    //内置资源包的配置版本号
    private uint _pre_manifest_version_code = 0;
    //内置资源包是否更新了AssetBundle资源
    private bool _hasNewAssetCacheFromPack = false;
    //服务器状态检测定时器
    private WTimer _reCacheServerTimer = null;

    //当前更新阶段
    private ECheckState _checkState;
    //验证开始时间
    private DateTime _verifyStartDT;
    //当前验证的进度
    private float _progress;

    //当前阶段总共需要验证的数量
    private float _currentCheckTotalProgress;
    //当前阶段已经验证的数量
    private float _currentCheckLoadedProgress;
    //当前阶段正在加载中的进度
    private float _currentCheckInLoadingProgress;
    //当前的加载面板
    private WBaseLoadingPanel _currentLoadingPanel;

    // 当前内置的游戏版本号
    private List<int> _currentPackVersionCodes = new List<int>();
    //打的资源包是否是有效的
    private bool _isFullAssetInPack = true;
    //是否完整地从服务器更新了资源
    private bool _isFullUpdateFromServer = true;

    //临时的资源
    private AssetBundle _tempAssetBundle;

    //内置资源加载的项目对版本信息的映射
    private Dictionary<EResourcesProject, AssetsVersionInfo> _packProject2VersionInfo = new Dictionary<EResourcesProject, AssetsVersionInfo>();
    //内置资源加载的www对项目的映射
    private Dictionary<UnityWebRequest, EResourcesProject> _packWWW2ProjectDict = new Dictionary<UnityWebRequest, EResourcesProject>();
    //内置资源加载的项目对配置的映射
    private Dictionary<EResourcesProject, AssetBundleManifest> _packProject2ManifestDict = new Dictionary<EResourcesProject, AssetBundleManifest>();

    //服务器资源加载的项目对版本信息的映射
    private Dictionary<EResourcesProject, AssetsVersionInfo> _serverProject2VersionInfo = new Dictionary<EResourcesProject, AssetsVersionInfo>();
    //服务器资源加载的www对项目的映射
    private Dictionary<UnityWebRequest, EResourcesProject> _serverWWW2ProjectDict = new Dictionary<UnityWebRequest, EResourcesProject>();
    //服务器资源加载的项目对配置的映射
    private Dictionary<EResourcesProject, AssetBundleManifest> _serverProject2ManifestDict = new Dictionary<EResourcesProject, AssetBundleManifest>();

    //等待缓存的Bundle
    private Dictionary<AssetBundleManifest, List<string>> _allWaitingCacheBundleDict = new Dictionary<AssetBundleManifest, List<string>>();
    //当前缓存中的资源的www
    private List<UnityWebRequest> _inChachingWWWList = new List<UnityWebRequest>();

    // 当前验证的状态
    private string _currentCheckStateDes = "开始验证资源信息……";
    /// <summary>
    /// Status text that is replaced at the start of each phase and when a retry begins; before the
    /// first phase it holds the message set in the field.
    /// </summary>
    public string currentCheckStateDes { get { return _currentCheckStateDes; } }
    /// <summary>
    /// Overall progress from 0 to 1. Each phase owns a band: pack version info 0 to 0.1, pack
    /// manifests 0.1 to 0.2, pack bundles 0.2 to 0.5, server version info 0.5 to 0.6, server
    /// manifests 0.6 to 0.7, and server bundles 0.7 to 1.
    /// </summary>
    public float progress { get { return _progress; } }

    /// <summary>
    /// 版本检测状态构造器
    /// </summary>
    /// <param name="machine">有限状态机</param>
    public WVerifyCacheState(WGameMachine machine)
        : base(machine)
    {
    }

    /// <summary>
    /// 状态进入
    /// </summary>
    public override bool Enter(WState preState, StateArgs stateArgs)
    {
        // All setup runs only when the base state accepts the entry. Otherwise false is returned
        // and no request is sent.
        if (base.Enter(preState, stateArgs))
        {
            _progress = 0;

            //初始化加载面板
            _currentLoadingPanel = WEntry.instance.GetManager<WUIManager>().GetPanel<WVerifyCachePanel>();
            // The panel reference is kept so that the Complete phase can wait on its isComplete
            // flag before it ends the state.
            WEntry.instance.GetManager<WUIManager>().OpenPanel<WVerifyCachePanel>(false, null, new object[0]);

            // The start time is used only for the total duration logged in the Complete phase.
            _verifyStartDT = DateTime.Now;
            //初始化当前版本资源
            string pVersionString = UnityEngine.Application.version;
            // The application version is split on dots and each part is parsed as an integer, so
            // "1.2.0" gives [1, 2, 0]. Any non-numeric part, as in "1.2b", empties the whole list
            // instead of keeping the parts parsed so far.
            string[] pVersionStrEles = pVersionString.Split(new char[] { '.' });
            for (int i = 0, len = pVersionStrEles.Length; i < len; ++i)
            {
                int versionCode;
                if (int.TryParse(pVersionStrEles[i], out versionCode))
                {
                    _currentPackVersionCodes.Add(versionCode);
                }
                else
                {
                    _currentPackVersionCodes.Clear();
                    break;
                }
            }
            //检查解析当前应用程序版本有无错误
            if (_currentPackVersionCodes.Count == 0)
            {
                // A parse failure is only logged and Enter goes on. A split always yields at least
                // one part, so a later minimum version can never match the length of the empty
                // list. As a result, every version check rejects its resources.
                Debug.LogError("当前游戏版本名 " + pVersionString + " 无法执行版本比较!");
            }
            // The manifest version counter carries over between launches. It starts at 0 when the
            // key is missing and is raised before every manifest download.
            _pre_manifest_version_code = (uint)PlayerPrefs.GetInt(WPlayerPrefsKey.Pre_manifest_version_code.ToString(), 0);

            //检查内置资源包
            CachePackVersionInfo();

            return true;
        }

        return false;
    }
    /// <summary>
    /// 状态更新
    /// </summary>
    public override void DoUpdate()
    {
        // Base update runs first. After that, only the case for the current value of _checkState
        // runs in this frame.
        base.DoUpdate();

        //根据阶段检查更新状态的更新
        switch (_checkState)
        {
            case ECheckState.CachingPackVersionInfo:
                {
                    // The in-flight fraction is rebuilt from zero each frame. The loaded count
                    // instead builds up across frames until the next helper resets it.
                    _currentCheckInLoadingProgress = 0;
                    // Each request in the list maps to its project through _packWWW2ProjectDict,
                    // which CachePackVersionInfo filled.
                    for (int i = 0, len = _inChachingWWWList.Count; i < len; ++i)
                    {
                        if (_inChachingWWWList[i].isDone)
                        {
                            if (string.IsNullOrEmpty(_inChachingWWWList[i].error))
                            {
                                // The bundle comes from the finished request's download handler
                                // and is read only once.
                                _tempAssetBundle = DownloadHandlerAssetBundle.GetContent(_inChachingWWWList[i]);
                                if (_tempAssetBundle != null)
                                {
                                    Debug.Log("缓存内嵌资源版本信息文件成功,url" + _inChachingWWWList[i].url);
                                    // The asset name is the bundle name with WDefine.BUNDLE_SUFFIX
                                    // removed, then reduced to the file name without directory or
                                    // extension.
                                    AssetsVersionInfo versionInfo = _tempAssetBundle.LoadAsset<AssetsVersionInfo>(Path.GetFileNameWithoutExtension(_tempAssetBundle.name.Replace(WDefine.BUNDLE_SUFFIX, string.Empty)));
                                    // Unloading with false releases the bundle but keeps the
                                    // AssetsVersionInfo already loaded from it usable.
                                    _tempAssetBundle.Unload(false);
                                    if (versionInfo == null)
                                    {
                                        Debug.LogError("内嵌资源版本信息读取失败,url " + _inChachingWWWList[i].url);
                                        // A null entry is stored instead of skipping the project,
                                        // so the compatibility check below rejects the whole pack.
                                        _packProject2VersionInfo.Add(_packWWW2ProjectDict[_inChachingWWWList[i]], null);
                                    }
                                    else
                                    {
                                        Debug.Log("内嵌资源版本信息 " + _packWWW2ProjectDict[_inChachingWWWList[i]] + " 这套资源支持的最低应用程序版本 " + versionInfo.supportMinVersionCode);
                                        _packProject2VersionInfo.Add(_packWWW2ProjectDict[_inChachingWWWList[i]], versionInfo);
                                    }
                                }
                                else
                                {
                                    // A finished request with no bundle content is treated like a
                                    // read failure: its null entry rejects the pack.
                                    Debug.LogError("缓存内嵌版本信息文件成功,但是没有有效的Assetbundle,url " + _inChachingWWWList[i].url);
                                    _packProject2VersionInfo.Add(_packWWW2ProjectDict[_inChachingWWWList[i]], null);
                                }
                            }
                            else
                            {
                                // A failed request records a null entry, so the compatibility
                                // check below rejects the pack on its account.
                                Debug.LogError("缓存内嵌资源版本信息失败,url " + _inChachingWWWList[i].url + " error " + _inChachingWWWList[i].error);
                                _packProject2VersionInfo.Add(_packWWW2ProjectDict[_inChachingWWWList[i]], null);
                            }
                            // Every finished request is disposed, dropped from the map and the
                            // list, and counted as one loaded unit whatever its outcome. This lets
                            // progress reach the end of the band even when downloads fail.
                            _inChachingWWWList[i].Dispose();
                            _packWWW2ProjectDict.Remove(_inChachingWWWList[i]);
                            // The list shrinks while it is being walked. Lowering i and len after
                            // RemoveAt keeps the index on the element that moved into this slot
                            // and keeps the bound on the shorter list.
                            _inChachingWWWList.RemoveAt(i);
                            --i;
                            --len;
                            _currentCheckLoadedProgress += 1;
                        }
                        else
                        {
                            // An unfinished request adds its download fraction clamped to 0..1, so
                            // a request at 40% adds 0.4 to the in-loading sum.
                            _currentCheckInLoadingProgress += Mathf.Clamp01(_inChachingWWWList[i].downloadProgress);
                        }
                    }

                    //检查内置资源包是否适合当前应用程序
                    if (_inChachingWWWList.Count == 0)
                    {
                        // This check runs only once every version-info request has finished. An
                        // empty map leaves the flag true, so a pack with no projects is accepted.
                        bool canCacheInPackAsset = true;
                        foreach (var eachInPackAssetInfo in _packProject2VersionInfo.Values)
                        {
                            // A null entry rejects the pack at once. The flag test also stops the
                            // outer loop on the next project after the inner comparison loop has
                            // rejected one.
                            if (eachInPackAssetInfo == null || !canCacheInPackAsset)
                            {
                                canCacheInPackAsset = false;
                                break;
                            }

                            // The minimum version needs as many dot-separated parts as the app
                            // version. For example, minimum "1.1" against app "1.2.0" is rejected
                            // before any number is compared.
                            string[] packAssetAppNeedVersionCodes = eachInPackAssetInfo.supportMinVersionCode.Split(new char[] { '.' });
                            if (packAssetAppNeedVersionCodes.Length != _currentPackVersionCodes.Count)
                            {
                                canCacheInPackAsset = false;
                                Debug.LogError("内嵌资源包版本号和应用程序版本号规则不匹配!");
                                break;
                            }

                            List<int> asstAppNeedVersionCodes = new List<int>();
                            for (int i = 0, len = packAssetAppNeedVersionCodes.Length; i < len; ++i)
                            {
                                int versionCode;
                                if (int.TryParse(packAssetAppNeedVersionCodes[i], out versionCode))
                                {
                                    asstAppNeedVersionCodes.Add(versionCode);
                                }
                                else
                                {
                                    // A non-numeric part clears the list, so the count test just
                                    // below rejects the pack.
                                    asstAppNeedVersionCodes.Clear();
                                    break;
                                }
                            }
                            if (asstAppNeedVersionCodes.Count != _currentPackVersionCodes.Count)
                            {
                                canCacheInPackAsset = false;
                                Debug.LogError("内嵌资源包版本号和应用程序版本号规则不匹配!");
                                break;
                            }
                            // Parts are compared in order and the first that differs decides: with
                            // app 1.2.0 and min 1.1.5 the second part (1 < 2) accepts the pack.
                            // The break leaves only this inner loop.
                            for (int i = 0, len = _currentPackVersionCodes.Count; i < len; ++i)
                            {
                                // When every part is equal, as with minimum 1.2.0 and app 1.2.0,
                                // the loop ends without a decision and the pack is accepted.
                                if (asstAppNeedVersionCodes[i] > _currentPackVersionCodes[i])
                                {
                                    canCacheInPackAsset = false;
                                    Debug.LogError("内嵌资源包不支持当前版本应用程序!");
                                    break;
                                }
                                if (asstAppNeedVersionCodes[i] < _currentPackVersionCodes[i])
                                {
                                    break;
                                }
                            }
                        }
                        // An accepted pack goes on to its manifests. A rejected pack skips all
                        // pack caching and moves progress to 0.5, the start of the server band.
                        if (canCacheInPackAsset)
                        {
                            _progress = 0.1f;
                            CachePackManifest();
                        }
                        else
                        {
                            _progress = 0.5f;
                            //不能缓存，验证服务器的配置
                            CacheServerVersionInfo();
                        }
                    }
                    //计算更新进度
                    else
                    {
                        // For example, with 4 projects where 1 has finished and another is at 50%,
                        // progress is 0.1 × (1 + 0.5) / 4 = 0.0375.
                        _progress = 0.1f * (_currentCheckLoadedProgress + _currentCheckInLoadingProgress) / _currentCheckTotalProgress;
                    }
                }
                break;
            case ECheckState.CachingPackManifest:
                {
                    // Manifest results are handled like version info, with one difference. A
                    // failure here marks the pack incomplete instead of rejecting it, and the
                    // affected project simply gets no manifest entry.
                    _currentCheckInLoadingProgress = 0;
                    for (int i = 0, len = _inChachingWWWList.Count; i < len; ++i)
                    {
                        if (_inChachingWWWList[i].isDone)
                        {
                            if (string.IsNullOrEmpty(_inChachingWWWList[i].error))
                            {
                                _tempAssetBundle = DownloadHandlerAssetBundle.GetContent(_inChachingWWWList[i]);
                                if (_tempAssetBundle != null)
                                {
                                    Debug.Log("缓存内嵌资源配置成功,url " + _inChachingWWWList[i].url);
                                    // Only the first AssetBundleManifest found in the bundle is
                                    // kept for the project.
                                    AssetBundleManifest[] packProject2Manifests = _tempAssetBundle.LoadAllAssets<AssetBundleManifest>();
                                    _tempAssetBundle.Unload(false);
                                    if (packProject2Manifests == null || packProject2Manifests.Length == 0)
                                    {
                                        // A bundle without a manifest marks the pack incomplete
                                        // but does not stop the other projects from being cached.
                                        _isFullAssetInPack = false;
                                        Debug.LogError("内置资源配置文件没有有效的Manifest,url " + _inChachingWWWList[i].url);
                                    }
                                    else
                                    {
                                        _packProject2ManifestDict.Add(_packWWW2ProjectDict[_inChachingWWWList[i]], packProject2Manifests[0]);
                                    }
                                }
                                else
                                {
                                    _isFullAssetInPack = false;
                                    Debug.LogError("缓存内嵌资源配置文件成功,但是没有有效的Assetbundle,url " + _inChachingWWWList[i].url);
                                }
                            }
                            else
                            {
                                Debug.LogError("缓存内嵌资源配置失败,url " + _inChachingWWWList[i].url + " error " + _inChachingWWWList[i].error);
                                _isFullAssetInPack = false;
                            }
                            _inChachingWWWList[i].Dispose();
                            _packWWW2ProjectDict.Remove(_inChachingWWWList[i]);
                            _inChachingWWWList.RemoveAt(i);
                            --i;
                            --len;
                            _currentCheckLoadedProgress += 1;
                        }
                        else
                        {
                            _currentCheckInLoadingProgress += Mathf.Clamp01(_inChachingWWWList[i].downloadProgress);
                        }
                    }
                    // Once every manifest request has ended, the counters are reset and each
                    // manifest's bundle names are queued under that manifest. The total becomes
                    // the sum of the queued names; for example, manifests listing 10 and 5 bundles
                    // give 15.
                    if (_inChachingWWWList.Count == 0)
                    {
                        _currentCheckStateDes = "正在缓存安装包资源……";
                        _currentCheckTotalProgress = 0;
                        _currentCheckLoadedProgress = 0;
                        _currentCheckInLoadingProgress = 0;
                        _allWaitingCacheBundleDict.Clear();
                        foreach (var eachAssetMainfest in _packProject2ManifestDict.Values)
                        {
                            // A manifest that lists no bundles leaves nothing to wait for, so it
                            // gets no entry.
                            if (eachAssetMainfest.GetAllAssetBundles().Length == 0)
                                continue;
                            // The names are kept as a list so that the bundle phase can take them
                            // one at a time from the front.
                            _allWaitingCacheBundleDict.Add(eachAssetMainfest, WTools.ToDynList(eachAssetMainfest.GetAllAssetBundles()));
                            _currentCheckTotalProgress += _allWaitingCacheBundleDict[eachAssetMainfest].Count;
                        }
                        _progress = 0.2f;
                        // The phase changes here directly and no request is sent yet. The first
                        // bundle requests start in this phase's case on the next frame.
                        _checkState = ECheckState.CachingPackAssets;
                    }
                    else
                    {
                        _progress = 0.1f + 0.1f * (_currentCheckLoadedProgress + _currentCheckInLoadingProgress) / _currentCheckTotalProgress;
                    }
                }
                break;
            case ECheckState.CachingPackAssets:
                {
                    if (_allWaitingCacheBundleDict.Count > 0)
                    {
                        // The number of requests in flight is capped at WWW_SYNC_NUM. Each pass of
                        // foreach starts at most one new request and then breaks, so the while
                        // loop re-enters it until the cap is reached or nothing is left.
                        while (_allWaitingCacheBundleDict.Count > 0 && _inChachingWWWList.Count < ClientConfig.WWW_SYNC_NUM)
                        {
                            foreach (var eachProject2Manifest in _packProject2ManifestDict)
                            {
                                // Only a manifest that still has queued names is used. Its first
                                // name gives both the hash, read from the manifest, and the url,
                                // built under the project's path prefix.
                                if (_allWaitingCacheBundleDict.ContainsKey(eachProject2Manifest.Value) && _allWaitingCacheBundleDict[eachProject2Manifest.Value].Count > 0)
                                {
                                    Hash128 cachingHash128 = eachProject2Manifest.Value.GetAssetBundleHash(_allWaitingCacheBundleDict[eachProject2Manifest.Value][0]);
                                    string cachingAssetUrl = ClientConfig.PACK_ASSET_ROOT_PATH + WTools.GetAssetPathPrefix(eachProject2Manifest.Key) + "/" + _allWaitingCacheBundleDict[eachProject2Manifest.Value][0];
                                    if (cachingAssetUrl.Contains("http"))
                                    {
                                        cachingAssetUrl = Uri.EscapeUriString(cachingAssetUrl);
                                    }
                                    // The name is dequeued before the cache test. A bundle already
                                    // cached under this hash is therefore dropped without a
                                    // request, and the foreach moves on to the next manifest, so
                                    // one pass can skip several cached bundles.
                                    _allWaitingCacheBundleDict[eachProject2Manifest.Value].RemoveAt(0);
                                    if (_allWaitingCacheBundleDict[eachProject2Manifest.Value].Count == 0)
                                    {
                                        _allWaitingCacheBundleDict.Remove(eachProject2Manifest.Value);
                                    }
                                    // Unity's cache is looked up by url and hash. A hit means this
                                    // exact bundle version is already stored.
                                    if (!Caching.IsVersionCached(cachingAssetUrl, cachingHash128))
                                    {
                                        Debug.Log("需要从内嵌资源缓存,url " + cachingAssetUrl + " hash128" + cachingHash128);
                                        // This records that the pack added something new to the
                                        // cache. It later decides whether the valid manifest
                                        // version is saved.
                                        _hasNewAssetCacheFromPack = true;
                                        // The request carries the manifest hash and a crc of 0,
                                        // which skips the CRC check. Unity stores the downloaded
                                        // bundle in its cache under that hash.
                                        _inChachingWWWList.Add(UnityWebRequest.GetAssetBundle(cachingAssetUrl, cachingHash128, 0));
                                        _inChachingWWWList[_inChachingWWWList.Count - 1].Send();
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Requests started above are polled in the same frame, together with those
                    // already in flight.
                    _currentCheckInLoadingProgress = 0;
                    for (int i = 0, len = _inChachingWWWList.Count; i < len; ++i)
                    {
                        if (_inChachingWWWList[i].isDone)
                        {
                            if (string.IsNullOrEmpty(_inChachingWWWList[i].error))
                            {
                                // The bundle is loaded only to confirm the download and is
                                // unloaded at once. A missing bundle after a clean request is only
                                // logged, while a request error marks the pack incomplete.
                                _tempAssetBundle = DownloadHandlerAssetBundle.GetContent(_inChachingWWWList[i]);
                                if (_tempAssetBundle != null)
                                {
                                    Debug.Log("缓存内嵌资源成功,url " + _inChachingWWWList[i].url);
                                    _tempAssetBundle.Unload(false);
                                }
                                else
                                {
                                    Debug.LogError("缓存内嵌资源成功,但是没有有效的Assetbundle,url " + _inChachingWWWList[i].url);
                                }
                            }
                            else
                            {
                                Debug.LogError("缓存内嵌资源失败,url " + _inChachingWWWList[i].url + " error " + _inChachingWWWList[i].error);
                                _isFullAssetInPack = false;
                            }
                            _inChachingWWWList[i].Dispose();
                            _inChachingWWWList.RemoveAt(i);
                            --i;
                            --len;
                            _currentCheckLoadedProgress += 1;
                        }
                        else
                        {
                            _currentCheckInLoadingProgress += Mathf.Clamp01(_inChachingWWWList[i].downloadProgress);
                        }
                    }

                    //成功缓存了内置资源
                    if (_inChachingWWWList.Count == 0 && _allWaitingCacheBundleDict.Count == 0)
                    {
                        //为内置资源检查出新的资源，保存内置资源的配置版本号
                        if (_hasNewAssetCacheFromPack || (!_hasNewAssetCacheFromPack && !PlayerPrefs.HasKey(WPlayerPrefsKey.Valid_full_manifest_version_code.ToString())))
                        {
                            // The condition amounts to this: new bundles were cached, or no valid
                            // version has ever been saved. It stores the counter just used for the
                            // pack manifests as the last known good version, even when
                            // _isFullAssetInPack is false.
                            PlayerPrefs.SetInt(WPlayerPrefsKey.Valid_full_manifest_version_code.ToString(), (int)_pre_manifest_version_code);
                            Debug.Log("保存可用的资源配置版本号:" + _pre_manifest_version_code);
                        }

                        //检测内置资源有无问题，再验证服务器配置
                        if (!_isFullAssetInPack)
                        {
                            // An incomplete pack is only logged. The flow still moves on to the
                            // server at 0.5.
                            Debug.LogError("当前内嵌资源不包含一个完整的资源系统!");
                        }
                        _progress = 0.5f;
                        CacheServerVersionInfo();
                    }
                    //计算更新进度
                    else
                    {
                        // For example, with 20 queued bundles, 8 done and two at 50%, progress is
                        // 0.2 + 0.3 × 9 / 20 = 0.335.
                        _progress = 0.2f + 0.3f * (_currentCheckLoadedProgress + _currentCheckInLoadingProgress) / _currentCheckTotalProgress;
                    }
                }
                break;
            case ECheckState.CachingServerVersionInfo:
                {
                    // Server version info is handled like the pack version info. Each request maps
                    // to its project through _serverWWW2ProjectDict, which CacheServerVersionInfo
                    // filled.
                    _currentCheckInLoadingProgress = 0;
                    for (int i = 0, len = _inChachingWWWList.Count; i < len; ++i)
                    {
                        if (_inChachingWWWList[i].isDone)
                        {
                            if (string.IsNullOrEmpty(_inChachingWWWList[i].error))
                            {
                                _tempAssetBundle = DownloadHandlerAssetBundle.GetContent(_inChachingWWWList[i]);
                                if (_tempAssetBundle != null)
                                {
                                    Debug.Log("缓存服务器资源版本信息文件成功,url" + _inChachingWWWList[i].url);
                                    AssetsVersionInfo versionInfo = _tempAssetBundle.LoadAsset<AssetsVersionInfo>(Path.GetFileNameWithoutExtension(_tempAssetBundle.name.Replace(WDefine.BUNDLE_SUFFIX, string.Empty)));
                                    _tempAssetBundle.Unload(false);
                                    if (versionInfo == null)
                                    {
                                        Debug.LogError("服务器资源版本信息读取失败,url " + _inChachingWWWList[i].url);
                                        _serverProject2VersionInfo.Add(_serverWWW2ProjectDict[_inChachingWWWList[i]], null);
                                    }
                                    else
                                    {
                                        Debug.Log("服务器资源版本信息 " + _serverWWW2ProjectDict[_inChachingWWWList[i]] + " supportMinVersionCode " + versionInfo.supportMinVersionCode);
                                        _serverProject2VersionInfo.Add(_serverWWW2ProjectDict[_inChachingWWWList[i]], versionInfo);
                                    }
                                }
                                else
                                {
                                    Debug.LogError("缓存服务器资源版本信息文件成功,但是没有有效的Assetbundle,url " + _inChachingWWWList[i].url);
                                    _serverProject2VersionInfo.Add(_serverWWW2ProjectDict[_inChachingWWWList[i]], null);
                                }
                            }
                            else
                            {
                                // A failed request adds no entry for its project, so that project
                                // takes no part in the compatibility check below.
                                Debug.LogError("缓存服务器资源版本信息失败,url " + _inChachingWWWList[i].url + " error " + _inChachingWWWList[i].error);
                            }
                            _inChachingWWWList[i].Dispose();
                            _serverWWW2ProjectDict.Remove(_inChachingWWWList[i]);
                            _inChachingWWWList.RemoveAt(i);
                            --i;
                            --len;
                            _currentCheckLoadedProgress += 1;
                        }
                        else
                        {
                            _currentCheckInLoadingProgress += Mathf.Clamp01(_inChachingWWWList[i].downloadProgress);
                        }
                    }

                    //检查服务器资源包是否适合当前应用程序
                    if (_inChachingWWWList.Count == 0)
                    {
                        // The rules are the same as in the pack check. Every entry needs a minimum
                        // version with as many numeric parts as the app version, and its first
                        // differing part must not be above the app's.
                        bool canCacheServerAsset = true;
                        foreach (var eachServerAssetInfo in _serverProject2VersionInfo.Values)
                        {
                            if (eachServerAssetInfo == null || !canCacheServerAsset)
                            {
                                canCacheServerAsset = false;
                                break;
                            }

                            string[] serverAssetAppNeedVersionCodes = eachServerAssetInfo.supportMinVersionCode.Split(new char[] { '.' });
                            if (serverAssetAppNeedVersionCodes.Length != _currentPackVersionCodes.Count)
                            {
                                canCacheServerAsset = false;
                                Debug.LogError("服务器资源包版本号和应用程序版本号规则不匹配!");
                                break;
                            }

                            List<int> serverAssetAppNeedVersionCode = new List<int>();
                            for (int i = 0, len = serverAssetAppNeedVersionCodes.Length; i < len; ++i)
                            {
                                int versionCode;
                                if (int.TryParse(serverAssetAppNeedVersionCodes[i], out versionCode))
                                {
                                    serverAssetAppNeedVersionCode.Add(versionCode);
                                }
                                else
                                {
                                    serverAssetAppNeedVersionCode.Clear();
                                    break;
                                }
                            }
                            if (serverAssetAppNeedVersionCode.Count != _currentPackVersionCodes.Count)
                            {
                                canCacheServerAsset = false;
                                Debug.LogError("服务器资源包版本号和应用程序版本号规则不匹配!");
                                break;
                            }
                            for (int i = 0, len = _currentPackVersionCodes.Count; i < len; ++i)
                            {
                                if (serverAssetAppNeedVersionCode[i] > _currentPackVersionCodes[i])
                                {
                                    canCacheServerAsset = false;
                                    Debug.LogError("服务器资源包不支持当前版本应用程序!");
                                    break;
                                }
                                if (serverAssetAppNeedVersionCode[i] < _currentPackVersionCodes[i])
                                {
                                    break;
                                }
                            }
                        }
                        // A compatible server set moves on to the server manifests at 0.6.
                        if (canCacheServerAsset)
                        {
                            _progress = 0.6f;
                            CacheServerManifest();
                        }
                        //缓存服务器资源失败，认为验证成功，以当前资源包运行游戏
                        else
                        {
                            _progress = 1;
                            _checkState = ECheckState.Complete;
                        }
                    }
                    //计算更新进度
                    else
                    {
                        // For example, with 3 projects of which 2 have finished, progress is 0.5 +
                        // 0.1 × 2 / 3 ≈ 0.567.
                        _progress = 0.5f + 0.1f * (_currentCheckLoadedProgress + _currentCheckInLoadingProgress) / _currentCheckTotalProgress;
                    }
                }
                break;
            case ECheckState.CachingServerManifest:
                {
                    // Every kind of manifest failure here clears _isFullUpdateFromServer. That
                    // flag later decides between saving the version, accepting a partial update
                    // and retrying.
                    _currentCheckInLoadingProgress = 0;
                    for (int i = 0, len = _inChachingWWWList.Count; i < len; ++i)
                    {
                        if (_inChachingWWWList[i].isDone)
                        {
                            if (string.IsNullOrEmpty(_inChachingWWWList[i].error))
                            {
                                _tempAssetBundle = DownloadHandlerAssetBundle.GetContent(_inChachingWWWList[i]);
                                if (_tempAssetBundle != null)
                                {
                                    Debug.Log("缓存服务器资源配置成功,url " + _inChachingWWWList[i].url);
                                    AssetBundleManifest[] serverAssetProject2Manifests = _tempAssetBundle.LoadAllAssets<AssetBundleManifest>();
                                    _tempAssetBundle.Unload(false);
                                    if (serverAssetProject2Manifests == null || serverAssetProject2Manifests.Length == 0)
                                    {
                                        _isFullUpdateFromServer = false;
                                        Debug.LogError("服务器资源配置文件没有有效的Manifest,url " + _inChachingWWWList[i].url);
                                    }
                                    else
                                    {
                                        // The project's first manifest is kept. Its bundle list is
                                        // queued below in the same way as in the pack round.
                                        _serverProject2ManifestDict.Add(_serverWWW2ProjectDict[_inChachingWWWList[i]], serverAssetProject2Manifests[0]);
                                    }
                                }
                                else
                                {
                                    _isFullUpdateFromServer = false;
                                    Debug.LogError("读取服务器资源配置成功,但是没有有效的Assetbundle,url " + _inChachingWWWList[i].url);
                                }
                            }
                            else
                            {
                                Debug.LogError("缓存服务器资源配置失败,url " + _inChachingWWWList[i].url + " error " + _inChachingWWWList[i].error);
                                _isFullUpdateFromServer = false;
                            }
                            _inChachingWWWList[i].Dispose();
                            _serverWWW2ProjectDict.Remove(_inChachingWWWList[i]);
                            _inChachingWWWList.RemoveAt(i);
                            --i;
                            --len;
                            _currentCheckLoadedProgress += 1;
                        }
                        else
                        {
                            _currentCheckInLoadingProgress += Mathf.Clamp01(_inChachingWWWList[i].downloadProgress);
                        }
                    }
                    if (_inChachingWWWList.Count == 0)
                    {
                        // The queue is rebuilt from the server manifests alone. Any names left
                        // from the pack round were removed by the Clear that follows.
                        _currentCheckStateDes = "正在缓存服务器资源……";
                        _currentCheckTotalProgress = 0;
                        _currentCheckLoadedProgress = 0;
                        _currentCheckInLoadingProgress = 0;
                        _allWaitingCacheBundleDict.Clear();
                        foreach (var eachAssetMainfest in _serverProject2ManifestDict.Values)
                        {
                            if (eachAssetMainfest.GetAllAssetBundles().Length == 0)
                                continue;
                            _allWaitingCacheBundleDict.Add(eachAssetMainfest, WTools.ToDynList(eachAssetMainfest.GetAllAssetBundles()));
                            _currentCheckTotalProgress += _allWaitingCacheBundleDict[eachAssetMainfest].Count;
                        }
                        _progress = 0.7f;
                        _checkState = ECheckState.CachingServerAssets;
                    }
                    else
                    {
                        // For example, with 2 of 4 manifest requests finished, progress is 0.6 +
                        // 0.1 × 2 / 4 = 0.65.
                        _progress = 0.6f + 0.1f * (_currentCheckLoadedProgress + _currentCheckInLoadingProgress) / _currentCheckTotalProgress;
                    }
                }
                break;
            case ECheckState.CachingServerAssets:
                {
                    // This is the same dispatch loop as the pack bundle phase, except that urls
                    // use the remote root and _hasNewAssetCacheFromPack is left unchanged.
                    if (_allWaitingCacheBundleDict.Count > 0)
                    {
                        while (_allWaitingCacheBundleDict.Count > 0 && _inChachingWWWList.Count < ClientConfig.WWW_SYNC_NUM)
                        {
                            foreach (var eachProject2Manifest in _serverProject2ManifestDict)
                            {
                                if (_allWaitingCacheBundleDict.ContainsKey(eachProject2Manifest.Value) && _allWaitingCacheBundleDict[eachProject2Manifest.Value].Count > 0)
                                {
                                    Hash128 cachingHash128 = eachProject2Manifest.Value.GetAssetBundleHash(_allWaitingCacheBundleDict[eachProject2Manifest.Value][0]);
                                    // The url is built on ClientConfig.REOMTE_ASSET_ROOT_PATH, so
                                    // cache entries from this round are looked up under server
                                    // urls rather than under the pack urls for the same bundle
                                    // name.
                                    string cachingAssetUrl = ClientConfig.REOMTE_ASSET_ROOT_PATH + WTools.GetAssetPathPrefix(eachProject2Manifest.Key) + "/" + _allWaitingCacheBundleDict[eachProject2Manifest.Value][0];
                                    if (cachingAssetUrl.Contains("http"))
                                    {
                                        cachingAssetUrl = Uri.EscapeUriString(cachingAssetUrl);
                                    }
                                    _allWaitingCacheBundleDict[eachProject2Manifest.Value].RemoveAt(0);
                                    if (_allWaitingCacheBundleDict[eachProject2Manifest.Value].Count == 0)
                                    {
                                        _allWaitingCacheBundleDict.Remove(eachProject2Manifest.Value);
                                    }
                                    if (!Caching.IsVersionCached(cachingAssetUrl, cachingHash128))
                                    {
                                        Debug.Log("需要从服务器缓存资源,url " + cachingAssetUrl + " hash128" + cachingHash128);
                                        _inChachingWWWList.Add(UnityWebRequest.GetAssetBundle(cachingAssetUrl, cachingHash128, 0));
                                        _inChachingWWWList[_inChachingWWWList.Count - 1].Send();
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    _currentCheckInLoadingProgress = 0;
                    for (int i = 0, len = _inChachingWWWList.Count; i < len; ++i)
                    {
                        if (_inChachingWWWList[i].isDone)
                        {
                            if (string.IsNullOrEmpty(_inChachingWWWList[i].error))
                            {
                                _tempAssetBundle = DownloadHandlerAssetBundle.GetContent(_inChachingWWWList[i]);
                                if (_tempAssetBundle != null)
                                {
                                    Debug.Log("缓存服务器资源成功,url " + _inChachingWWWList[i].url);
                                    // Unloading with true also unloads any objects loaded from the
                                    // bundle. None are loaded here, because only the cache entry
                                    // is wanted.
                                    _tempAssetBundle.Unload(true);
                                }
                                else
                                {
                                    Debug.LogError("缓存服务器资源成功,但是没有有效的Assetbundle,url " + _inChachingWWWList[i].url);
                                }
                            }
                            else
                            {
                                Debug.LogError("缓存服务器资源失败,url " + _inChachingWWWList[i].url + " error " + _inChachingWWWList[i].error);
                                // A request error marks the server update incomplete. A finished
                                // request without a bundle is only logged.
                                _isFullUpdateFromServer = false;
                            }
                            _inChachingWWWList[i].Dispose();
                            _inChachingWWWList.RemoveAt(i);
                            --i;
                            --len;
                            _currentCheckLoadedProgress += 1;
                        }
                        else
                        {
                            _currentCheckInLoadingProgress += Mathf.Clamp01(_inChachingWWWList[i].downloadProgress);
                        }
                    }

                    //成功缓存了服务器资源
                    if (_inChachingWWWList.Count == 0 && _allWaitingCacheBundleDict.Count == 0)
                    {
                        // The counter is saved as the valid manifest version only after a fully
                        // successful server update.
                        if (_isFullUpdateFromServer)
                        {
                            PlayerPrefs.SetInt(WPlayerPrefsKey.Valid_full_manifest_version_code.ToString(), (int)_pre_manifest_version_code);
                            Debug.Log("成功使用当前资源服务器最新资源,保存当前可用的资源配置版本号：" + _pre_manifest_version_code);
                            _progress = 1;
                            _checkState = ECheckState.Complete;
                        }
                        else
                        {
                            Debug.LogWarning("无法完整的更新到当前资源服务器的资源版本!");
                            // A partial update is accepted unless the update mode is Request. In
                            // Request mode the server resources are required, so the step retries
                            // without end.
                            if (ClientConfig.UPDATE_MODE != EAssetsUpdateMode.Request)
                            {
                                _progress = 1;
                                _checkState = ECheckState.Complete;
                            }
                            else
                            {
                                Debug.LogError("无法更新服务器资源，无法进行游戏，0.1秒后自动进行重试!");
                                _currentCheckStateDes = "服务器资源更新不完整，正在重试……";

                                // The counters are reset so that the retry's progress band starts
                                // afresh from 0.6.
                                _currentCheckTotalProgress = 0;
                                _currentCheckLoadedProgress = 0;
                                _currentCheckInLoadingProgress = 0;

                                _progress = 0.6f;
                                _checkState = ECheckState.ReCacheServer;

                            }
                        }
                    }
                    //计算更新进度
                    else
                    {
                        _progress = 0.7f + 0.3f * (_currentCheckLoadedProgress + _currentCheckInLoadingProgress) / _currentCheckTotalProgress;
                    }
                }
                break;
            case ECheckState.ReCacheServer:
                {
                    // The timer is made on the first frame in this phase and discarded once it
                    // fires, so each retry waits its own 0.1 seconds.
                    if (_reCacheServerTimer == null)
                    {
                        //创建重新检查服务器状态定时器
                        _reCacheServerTimer = new WTimer(0.1f);
                    }

                    //定时重新检查服务器的资源状态
                    if (_reCacheServerTimer.IsExpired(false))
                    {
                        _reCacheServerTimer = null;
                        // The retry starts over at the server manifests, not at the version info.
                        // It uses a new manifest version number and resets the completeness flag.
                        CacheServerManifest();
                    }
                }
                break;
            case ECheckState.Complete:
                {
                    // The elapsed time is measured from the moment set in Enter. The state phase
                    // becomes Complete only when the loading panel reports isComplete, so the
                    // state stays in this case until then.
                    Debug.Log("资源验证和更新总耗时 " + (DateTime.Now - _verifyStartDT).TotalSeconds + " 秒!");
                    if (_currentLoadingPanel.isComplete)
                    {
                        _statePhase = EStatePhase.Complete;
                    }
                }
                break;
        }
    }

    //缓存系统资源
    private void CachePackVersionInfo()
    {
        // The phase starts with no requests in flight. One request is sent per entry of
        // WMainfestPool.project2versionInfoPath, and the total equals that entry count.
        _inChachingWWWList.Clear();
        _packWWW2ProjectDict.Clear();

        _currentCheckStateDes = "正在读取安装包资源版本……";
        _progress = 0;
        _currentCheckTotalProgress = 0;
        _currentCheckLoadedProgress = 0;
        _currentCheckInLoadingProgress = 0;
        //发送缓存AssetBundle的www
        foreach (var eachProject in WMainfestPool.project2versionInfoPath)
        {
            string url = ClientConfig.PACK_ASSET_ROOT_PATH + eachProject.Value;
            // Only urls containing "http" are escaped. Local paths are used unchanged.
            if (url.Contains("http"))
            {
                url = Uri.EscapeUriString(url);
            }
            // Version-info bundles are requested without a version or hash, so they do not go
            // through Unity's versioned cache.
            var www = UnityWebRequest.GetAssetBundle(url);
            www.Send();
            Debug.Log("加载内嵌资源包资源包版本信息,url " + www.url);
            _inChachingWWWList.Add(www);
            _packWWW2ProjectDict.Add(www, eachProject.Key);
            ++_currentCheckTotalProgress;
        }
        // The phase is set last, so the next DoUpdate polls the requests just sent.
        _checkState = ECheckState.CachingPackVersionInfo;
    }
    private void CachePackManifest()
    {
        // The counter is raised and saved before the requests go out. Each manifest download
        // therefore asks the cache for a new version number instead of one stored under an earlier
        // number.
        ++_pre_manifest_version_code;
        PlayerPrefs.SetInt(WPlayerPrefsKey.Pre_manifest_version_code.ToString(), (int)_pre_manifest_version_code);

        _inChachingWWWList.Clear();
        _packWWW2ProjectDict.Clear();
        // Earlier manifest entries are dropped, so the map holds only this pass's results.
        _packProject2ManifestDict.Clear();

        _currentCheckStateDes = "正在读取安装包资源配置……";
        _currentCheckTotalProgress = 0;
        _currentCheckLoadedProgress = 0;
        _currentCheckInLoadingProgress = 0;
        //发送缓存AssetBundle的www
        foreach (var eachProject in WMainfestPool.project2manifestPath)
        {
            string url = ClientConfig.PACK_ASSET_ROOT_PATH + eachProject.Value;
            if (url.Contains("http"))
            {
                url = Uri.EscapeUriString(url);
            }
            // The manifest bundle is requested with the counter as its Unity cache version and a
            // crc of 0.
            var www = UnityWebRequest.GetAssetBundle(url, _pre_manifest_version_code, 0);
            www.Send();
            Debug.Log("加载内嵌资源配置,url " + www.url + " version " + _pre_manifest_version_code);
            _inChachingWWWList.Add(www);
            _packWWW2ProjectDict.Add(www, eachProject.Key);
            ++_currentCheckTotalProgress;
        }
        _checkState = ECheckState.CachingPackManifest;
    }
    private void CacheServerVersionInfo()
    {
        Debug.Log("当前网络环境 Application.internetReachability " + Application.internetReachability);
        Debug.Log("当前热更新配置 " + ClientConfig.UPDATE_MODE);
        // Server loading runs in four cases: mode Request, where it is forced; mode Auto on any
        // network; mode Wifi on a local-area network only. Otherwise the step ends at once with
        // the cached resources.
        if (ClientConfig.UPDATE_MODE == EAssetsUpdateMode.Request
            || (Application.internetReachability != NetworkReachability.NotReachable && ClientConfig.UPDATE_MODE == EAssetsUpdateMode.Auto)
            || (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork && ClientConfig.UPDATE_MODE == EAssetsUpdateMode.Wifi))
        {
            // The server version-info requests mirror CachePackVersionInfo but are built on
            // ClientConfig.REOMTE_ASSET_ROOT_PATH.
            _inChachingWWWList.Clear();
            _serverWWW2ProjectDict.Clear();

            _currentCheckStateDes = "正在读取服务器资源版本……";
            _currentCheckTotalProgress = 0;
            _currentCheckLoadedProgress = 0;
            _currentCheckInLoadingProgress = 0;
            //发送缓存AssetBundle的www
            foreach (var eachProject in WMainfestPool.project2versionInfoPath)
            {
                string url = ClientConfig.REOMTE_ASSET_ROOT_PATH + eachProject.Value;
                if (url.Contains("http"))
                {
                    url = Uri.EscapeUriString(url);
                }
                var www = UnityWebRequest.GetAssetBundle(url);
                www.Send();
                Debug.Log("开始加载服务器资源版本信息,url " + www.url);
                _inChachingWWWList.Add(www);
                _serverWWW2ProjectDict.Add(www, eachProject.Key);
                ++_currentCheckTotalProgress;
            }
            _checkState = ECheckState.CachingServerVersionInfo;
        }
        else
        {
            // When no server check is allowed, verification ends at full progress with whatever is
            // already cached.
            _progress = 1;
            _checkState = ECheckState.Complete;
        }
    }
    /// <summary>
    /// Called after a compatible server version check and again from ReCacheServer on every retry.
    /// </summary>
    private void CacheServerManifest()
    {
        _inChachingWWWList.Clear();
        _serverWWW2ProjectDict.Clear();
        // The manifest map is cleared so that a retry rebuilds it from nothing.
        _serverProject2ManifestDict.Clear();

        _currentCheckStateDes = "正在读取服务器资源配置……";
        _currentCheckTotalProgress = 0;
        _currentCheckLoadedProgress = 0;
        _currentCheckInLoadingProgress = 0;

        //重置是否能完整更新服务器资源的标志
        _isFullUpdateFromServer = true;

        // Every call, retries included, raises the counter. Each retry therefore downloads the
        // server manifests again rather than reading a copy cached under an earlier number.
        ++_pre_manifest_version_code;
        PlayerPrefs.SetInt(WPlayerPrefsKey.Pre_manifest_version_code.ToString(), (int)_pre_manifest_version_code);

        //发送缓存AssetBundle的www
        foreach (var eachProject in WMainfestPool.project2manifestPath)
        {
            string url = ClientConfig.REOMTE_ASSET_ROOT_PATH + eachProject.Value;
            if (url.Contains("http"))
            {
                url = Uri.EscapeUriString(url);
            }
            var www = UnityWebRequest.GetAssetBundle(url, _pre_manifest_version_code, 0);
            www.Send();
            Debug.Log("加载服务器资源配置,url " + www.url + " version " + _pre_manifest_version_code);
            _inChachingWWWList.Add(www);
            _serverWWW2ProjectDict.Add(www, eachProject.Key);
            ++_currentCheckTotalProgress;
        }
        _checkState = ECheckState.CachingServerManifest;
    }

}
