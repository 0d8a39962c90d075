/*
 * Registers the launch, main-scene and gaming-scene loaders as logics once the base loader manager
 * has initialized.
 */
using UnityEngine;
using JALROVEX.MouseDrager;
public class GameSceneLoaderManager : WSceneLoaderManager
{
    public GameSceneLoaderManager() : base()
    {
    }
    public override void Initialize()
    {
        base.Initialize();
        this.AddLogic<LaunchLoader>();
        this.AddLogic<MainSceneLoader>();
        this.AddLogic<GamingSceneLoader>();
    }
}
