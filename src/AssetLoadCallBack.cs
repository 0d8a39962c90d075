/// <summary>
/// Called by a pool once the asset of a short path is ready (null when it could not be loaded).
/// </summary>
public delegate void AssetLoadCallBack(string shortPath, UnityEngine.Object asset, params object[] args);
