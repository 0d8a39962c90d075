/*
 * Fills the pool manager with every resource pool the game uses, each added as a logic after the
 * base initialization; GameAtlasPool is the game's own atlas pool among them.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class GamePoolManager : WPoolManager
{
    public GamePoolManager() : base()
    { }
    public override void Initialize()
    {
        base.Initialize();
        this.AddLogic<WAudioPool>();
        this.AddLogic<WComponentPool>();
        this.AddLogic<GameAtlasPool>();
        this.AddLogic<WPanelPool>();
        this.AddLogic<WEntityPool>();
        this.AddLogic<WEffectPool>();
        this.AddLogic<WUIEffectPool>();
        this.AddLogic<WMainfestPool>();
        this.AddLogic<WTexturePool>();
        this.AddLogic<WSheetDataPool>();
        this.AddLogic<WShaderPool>();
        this.AddLogic<WGameObjectPool>();
    }
}
