using System;

/// <summary>
/// Manager of the asset pools.
/// </summary>
public class WPoolManager : WLogicManager
{
    /// <summary>
    /// Cleans each registered pool of the given types. Every listed pool is cleaned whether force
    /// is set or not.
    /// </summary>
    public void DoClean(Type[] poolTypes, bool force)
    {
        foreach (Type poolType in poolTypes)
        {
            WLogic pool;
            if (_logicDict.TryGetValue(poolType, out pool))
            {
                pool.DoClean();
            }
        }
    }
}
