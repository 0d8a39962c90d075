using UnityEngine;

/// <summary>
/// Keeps loaded shaders, one per short path.
/// </summary>
public class WShaderPool : WSingleAssetPool
{
    protected override Object LoadAsset(string shortPath)
    {
        return LoadBundleAsset<Shader>(shortPath);
    }
}
