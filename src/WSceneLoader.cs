/// <summary>
/// Loads a scene. Enter args: [WScene scene, int sceneKey]. Batches: clean the current scene,
/// read the SceneSheetData row and load the scene's assets, then enter the scene and make it
/// current.
/// </summary>
public class WSceneLoader : WMultBatchLoader
{
    private WScene _scene;
    private int _sceneKey;

    private SceneRowData _sceneRowData;
    public SceneRowData sceneRowData
    {
        get { return _sceneRowData; }
    }

    public override bool Enter(params object[] args)
    {
        _scene = (WScene)args[0];
        _sceneKey = (int)args[1];
        AddLoader(new WBatchLoader(0.1f, LeaveCurrentScene));
        AddLoader(new WBatchLoader(0.8f, LoadSceneAssets));
        AddLoader(new WBatchLoader(0.1f, EnterScene));
        return base.Enter(args);
    }

    private void LeaveCurrentScene()
    {
        WSceneManager sceneManager = WEntry.instance.GetManager<WSceneManager>();
        if (sceneManager.currentScene != null)
        {
            sceneManager.currentScene.DoClean();
            sceneManager.currentScene = null;
        }
    }

    private void LoadSceneAssets()
    {
        _sceneRowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<SceneSheetData>().GetRowData(_sceneKey);
        LoadOtherAssets();
    }

    /// <summary>
    /// The base preloads the scene's music, when the row names one.
    /// </summary>
    protected virtual void LoadOtherAssets()
    {
        AudioRowData music = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(_sceneRowData.music);
        if (music != null)
        {
            WEntry.instance.GetLogic<WAudioPool>().Preload(music.path);
        }
    }

    private void EnterScene()
    {
        WEntry.instance.GetManager<WSceneManager>().currentScene = _scene;
        _scene.Enter(this);
    }
}
