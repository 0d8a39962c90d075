using UnityEngine;

/// <summary>
/// Keeps loaded textures, one per short path.
/// </summary>
public class WTexturePool : WSingleAssetPool
{
    protected override Object LoadAsset(string shortPath)
    {
        return LoadBundleAsset<Texture>(shortPath);
    }
}
