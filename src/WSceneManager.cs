/// <summary>
/// Holds the scenes; only the current scene is driven.
/// </summary>
public class WSceneManager : WLogicManager
{
    private WScene _currentScene;
    /// <summary>
    /// Set by WSceneLoader when it enters a scene.
    /// </summary>
    public WScene currentScene
    {
        get { return _currentScene; }
        set { _currentScene = value; }
    }

    public override void DoUpdate()
    {
        if (_currentScene != null)
        {
            _currentScene.DoUpdate();
        }
    }

    public override void DoFixedUpdate()
    {
        if (_currentScene != null)
        {
            _currentScene.DoFixedUpdate();
        }
    }

    public override void DoLateUpdate()
    {
        if (_currentScene != null)
        {
            _currentScene.DoLateUpdate();
        }
    }
}
