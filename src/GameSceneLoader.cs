/*
 * Scene loaders that queue asset preloads before a scene opens. GameSceneLoader preloads every UI
 * panel, fixed counts of several UI components and the button sound. GamingSceneLoader runs all of
 * that first. It then walks the block sheet to preload each block entity with its hit effect and
 * hit sound, and finally preloads the explosion, extra-ball, lightning and fireworks effects. A
 * sheet row that is missing is skipped, so its asset is simply not preloaded.
 */
using UnityEngine;

public class GameSceneLoader : WSceneLoader
{
    public GameSceneLoader()
    {
    }
    protected override void LoadOtherAssets()
    {
        // The base loader's assets are requested before the game's own preloads.
        base.LoadOtherAssets();
        //载入UI
        WEntry.instance.GetManager<GameUIManager>().PreLoadAllPanel();
        //载入信息面板
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("block_info_component", UIAssetType.Component), 10u);
        // Each component path comes from GameUIManager with UIAssetType.Component. The unsigned
        // argument varies by component: 10 for block_info_component, 20 each for the shop and icon
        // items, 55 for item_challenge_component and 2 for costcoins_component.
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("item_shop_component", UIAssetType.Component), 20u);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("item_icon_component", UIAssetType.Component), 20u);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("item_challenge_component", UIAssetType.Component), 55u);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("costcoins_component", UIAssetType.Component), 2u);
        // The audio sheet is used without a null check, so it must already be loaded when this
        // runs.
        var audioSheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>();
        // The button sound's audio row is preloaded only when the sheet has it; a missing row is
        // skipped quietly.
        var data = audioSheet.GetRowData(MyDefine.BUTTON_AUDIO);
        if (data != null)
        {
            WEntry.instance.GetLogic<WAudioPool>().Preload(data.path);
        }
    }
}

/// <summary>
/// Loader for the gaming scene; it adds block, effect and sound preloads on top of the shared ones.
/// </summary>
public class GamingSceneLoader : GameSceneLoader
{
    public GamingSceneLoader()
    {
    }
    protected override void LoadOtherAssets()
    {
        base.LoadOtherAssets();
        var effectSheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<EffectSheetData>();
        // Every block row is visited. Each one queues 10 of its entity, 5 of its hit effect when
        // the hiteffect row exists, and its hit sound when the hitaudio row exists.
        foreach (var itemData in WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BlockSheetData>().key2RowDataDict.Values)
        {
            WEntry.instance.GetLogic<WEntityPool>().Preload(itemData.resPath, 10u);
            // If the hiteffect key has no row in the effect sheet, that block gets no effect
            // preload.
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
        //预加载横向爆炸特效
        var rowBoomEffectData = effectSheet.GetRowData(MyDefine.ROWBOOM_EFFECT);
        // Each special effect is looked up by its MyDefine key and preloaded only if its row
        // exists: 2 each for the three explosion kinds, 1 each for the extra ball, lightning and
        // fireworks.
        if (rowBoomEffectData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(rowBoomEffectData.resPath, 2u);
        }
        //预加载纵向爆炸特效
        var columnBoomEffectData = effectSheet.GetRowData(MyDefine.COLUMNBOOM_EFFECT);
        if (columnBoomEffectData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(columnBoomEffectData.resPath, 2u);
        }
        //预加载圆形爆炸特效
        var roundBoomEffectData = effectSheet.GetRowData(MyDefine.ROUNDBOOM_EFFECT);
        if (roundBoomEffectData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(roundBoomEffectData.resPath, 2u);
        }
        //预加载加球特效
        var addBallEffectData = effectSheet.GetRowData(MyDefine.ADDBALL_EFFECT);
        if (addBallEffectData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(addBallEffectData.resPath, 1u);
        }
        //预加载闪电特效
        var thunderEffectData = effectSheet.GetRowData(MyDefine.THUNDER_EFFECT);
        if (thunderEffectData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(thunderEffectData.resPath, 1u);
        }
        //预加载烟花特效
        var fireworksEffectData = effectSheet.GetRowData(MyDefine.FIREWORKS_EFFECT);
        if (fireworksEffectData != null)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(fireworksEffectData.resPath, 1u);
        }
    }
}
