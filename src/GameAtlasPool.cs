/*
 * Pools UGUI atlas prefabs and indexes each loaded one by the EAtlasType value parsed from the
 * asset's name. The preload methods only start loads. When a load completes, OnAssetLoadBack
 * stores the prefab's WAtlas component. Until that callback has run for a type, GetAtlas and
 * GetSprite return null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameAtlasPool : WAtlasPool
{
    public GameAtlasPool()
    {
    }
    private Dictionary<EAtlasType, WAtlas> _etype2Atlas = new Dictionary<EAtlasType, WAtlas>();

    protected override void OnAssetLoadBack(string shortPath, Object asset)
    {
        base.OnAssetLoadBack(shortPath, asset);
        if (asset is GameObject)
        {
            WAtlas atlasCom = ((GameObject)asset).GetComponent<WAtlas>();
            if (atlasCom != null)
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException when the prefab
                // name is not an EAtlasType member name.
                EAtlasType key = (EAtlasType)System.Enum.Parse(typeof(EAtlasType), asset.name);
                // The first atlas registered for a type is kept; a later one with the same name
                // only logs a warning.
                if (!_etype2Atlas.ContainsKey(key))
                {
                    _etype2Atlas.Add(key, atlasCom);
                }
                else
                {
                    Debug.LogWarning("重名的UGUI图集?" + asset.name);
                }
            }
            else
            {
                Debug.LogError("图集 " + shortPath + " 加载完成，但是没有图集UGUIAtlas组件!");
            }
        }
    }
    /// <summary>
    /// 预加载Atlas,可手动预加载
    /// </summary>
    public void PreloadUGUIAtlas(EAtlasType aType)
    {
        this.Preload(WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(aType.ToString(), UIAssetType.Atlas));
    }
    public void PreloadAllAtlast()
    {
        foreach (EAtlasType item in System.Enum.GetValues(typeof(EAtlasType)))
        {
            this.Preload(WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(item.ToString(), UIAssetType.Atlas));
        }
    }

    /// <summary>
    /// 直接获取
    /// </summary>
    public WAtlas GetAtlas(EAtlasType atlasType)
    {
        WAtlas atlasCom = null;
        // A miss logs a warning and leaves atlasCom null, which GetSprite turns into a null
        // sprite.
        if (!_etype2Atlas.TryGetValue(atlasType, out atlasCom))
        {
            Debug.LogWarning("未加载或不存在图集:" + atlasType.ToString());
        }
        return atlasCom;
    }
    /// <summary>
    /// 根据sprateName查找相应的SPrite对象
    /// </summary>
    public Sprite GetSprite(EAtlasType atlasType, string spriteName)
    {
        WAtlas atlasCom = this.GetAtlas(atlasType);
        if (atlasCom != null)
            return atlasCom.GetSpriteByName(spriteName);

        return null;
    }
}
