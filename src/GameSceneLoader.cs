using UnityEngine;

/// <summary>
/// Shared preload steps for scene loaders: panels, pooled UI components and one sound.
/// </summary>
public class GameSceneLoader : WSceneLoader
{
    public GameSceneLoader()
    {
    }
    protected override void LoadOtherAssets()
    {
        // Base assets load before these UI preloads.
        base.LoadOtherAssets();
        //载入UI
        WEntry.instance.GetManager<GameUIManager>().PreLoadAllPanel();
        //载入信息面板
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("block_info_component", UIAssetType.Component), 10u);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("item_shop_component", UIAssetType.Component), 20u);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("item_icon_component", UIAssetType.Component), 20u);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("item_challenge_component", UIAssetType.Component), 55u);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("costcoins_component", UIAssetType.Component), 2u);
        var audioSheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>();
        // Audio row 10003 is preloaded only when the sheet has it; a missing row is skipped
        // quietly.
        var data = audioSheet.GetRowData(10003);
        if (data != null)
        {
            WEntry.instance.GetLogic<WAudioPool>().Preload(data.path);
        }
    }
}

/// <summary>
/// Adds per-block and fixed effect preloads on top of the shared scene assets.
/// </summary>
public class GamingSceneLoader : GameSceneLoader
{
    public GamingSceneLoader()
    {
    }
    protected override void LoadOtherAssets()
    {
        // Shared panels and components load first.
        base.LoadOtherAssets();
        var effectSheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<EffectSheetData>();
        // Each block type gets 10 pooled entities plus its hit effect and hit sound, when those
        // rows exist.
        foreach (var itemData in WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BlockSheetData>().key2RowDataDict.Values)
        {
            WEntry.instance.GetLogic<WEntityPool>().Preload(itemData.resPath, 10u);
            var effectData = effectSheet.GetRowData(itemData.hiteffect);
            if (effectData != null)
            {
                WEntry.instance.GetLogic<WEffectPool>().Preload(effectData.resPath, 5u);
            }
            var audioData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(itemData.hitaudio);
            if (audioData != null)
            {
                WEntry.instance.GetLogic<WAudioPool>().Preload(audioData.path);
            }
        }
        //预加载跳球效果组
        var jumpBallNumberData = effectSheet.GetRowData(10009);
        // Each fixed effect is skipped if its sheet row is absent; counts are 1 or 2 instances.
        if (jumpBallNumberData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(jumpBallNumberData.resPath, 2u);
        }
        //预加载红砖撞击
        var redBrickHitData = effectSheet.GetRowData(10008);
        if (redBrickHitData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(redBrickHitData.resPath, 2u);
        }
        //预加载黄砖撞击
        var yellowBrickHitData = effectSheet.GetRowData(10007);
        if (yellowBrickHitData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(yellowBrickHitData.resPath, 2u);
        }
        //预加载绿砖撞击
        var greenBrickHKitData = effectSheet.GetRowData(10006);
        if (greenBrickHKitData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(greenBrickHKitData.resPath, 1u);
        }
        //预加载蓝砖撞击
        var blueBrickHKitData = effectSheet.GetRowData(10005);
        if (blueBrickHKitData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(blueBrickHKitData.resPath, 1u);
        }
        //预加载球消失
        var destroyBallData = effectSheet.GetRowData(10003);
        if (destroyBallData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(destroyBallData.resPath, 1u);
        }
    }
}
