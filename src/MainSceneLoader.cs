using UnityEngine;

/// <summary>
/// Uses only the shared preloads from GameSceneLoader.
/// </summary>
public class MainSceneLoader : GameSceneLoader
{
    public MainSceneLoader()
    {
    }
}
