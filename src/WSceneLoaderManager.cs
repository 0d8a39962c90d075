/// <summary>
/// Holds the loaders (launch and scene loaders) and drives them.
/// </summary>
public class WSceneLoaderManager : WLogicManager
{
    private WMultBatchLoader _currentLoader;
    /// <summary>
    /// The loader now loading, else the one that loaded last, else null.
    /// </summary>
    public WMultBatchLoader currentLoader
    {
        get
        {
            foreach (WLogic logic in _logicDict.Values)
            {
                WMultBatchLoader loader = logic as WMultBatchLoader;
                if (loader != null && loader.state == EWMultBatchLoaderState.Loading)
                {
                    _currentLoader = loader;
                }
            }
            return _currentLoader;
        }
    }
}
