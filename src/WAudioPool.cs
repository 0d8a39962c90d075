using UnityEngine;

/// <summary>
/// Keeps loaded audio clips, one per short path.
/// </summary>
public class WAudioPool : WSingleAssetPool
{
    protected override Object LoadAsset(string shortPath)
    {
        return LoadBundleAsset<AudioClip>(shortPath);
    }
}
