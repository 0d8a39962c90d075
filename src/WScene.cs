/// <summary>
/// A scene, entered by its WSceneLoader and cleaned (DoClean) when another scene is loaded.
/// </summary>
public abstract class WScene : WLogic
{
    private WSceneLoader _sceneLoader;
    /// <summary>
    /// The loader that entered the scene; kept after DoClean, which subclasses run more than once.
    /// </summary>
    public WSceneLoader sceneLoader
    {
        get { return _sceneLoader; }
    }

    public WScene()
    { }

    public virtual bool Enter(WSceneLoader loader)
    {
        _sceneLoader = loader;
        return true;
    }
}
