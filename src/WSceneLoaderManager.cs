/// <summary>
/// Holds the loaders (launch and scene loaders) and drives them.
/// </summary>
public class WSceneLoaderManager : WLogicManager
{
    /// <summary>
    /// The loader now loading, else null.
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
                    return loader;
                }
            }
            return null;
        }
    }
}
