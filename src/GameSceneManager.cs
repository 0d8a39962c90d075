/*
 * Registers the main and gaming scenes as logics after the base scene manager initializes.
 */
using UnityEngine;
using JALROVEX.MouseDrager;

public class GameSceneManager : WSceneManager
{
    public GameSceneManager() : base()
    {
    }
    public override void Initialize()
    {
        base.Initialize();
        this.AddLogic<MainScene>();
        this.AddLogic<GamingScene>();
    }
}
