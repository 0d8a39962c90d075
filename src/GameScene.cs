/*
 * Base scene that keeps one camera per type and passes each update, fixed update, late update and
 * GUI tick to every camera after the base scene's own tick. Entering makes sure a GamingCamera
 * exists. Cleaning stops the scene music, then destroys and drops the cameras, then clears a
 * chosen set of pools before the base clean. Entity lookups walk _allEntityList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class GameScene : WScene
{
    private Type tempType;
    /// <summary>
    /// Keyed by concrete camera type; GetCamera also matches subclasses of the requested type.
    /// </summary>
    protected Dictionary<Type, WCamera> _type2LCameraDict = new Dictionary<Type, WCamera>();
    public Dictionary<Type, WCamera> ICameraDict { get { return _type2LCameraDict; } }

    protected List<BounceEntity> _allEntityList = new List<BounceEntity>();
    protected List<WEffect> _allEffectEntity = new List<WEffect>();
    private List<BounceEntity> _tempWaitRemoveEntityList = new List<BounceEntity>();

    public GameScene() : base()
    {

    }
    public override bool Enter(WSceneLoader loader)
    {
        if (base.Enter(loader))
        {
            //初始化场景Camera
            if (!_type2LCameraDict.ContainsKey(typeof(GamingCamera)))
            {
                _type2LCameraDict.Add(typeof(GamingCamera), null);
            }
            // On re-entry an existing camera is kept; only a null slot, such as the one just added
            // above, gets a new GamingCamera.
            if (_type2LCameraDict[typeof(GamingCamera)] == null)
            {
                _type2LCameraDict[typeof(GamingCamera)] = new GamingCamera(this, null);
            }
            return true;
        }
        return false;
    }
    public override void DoUpdate()
    {
        base.DoUpdate();
        foreach (var item in _type2LCameraDict.Values)
        {
            item.DoUpdate();
        }
    }
    public override void DoFixedUpdate()
    {
        base.DoFixedUpdate();
        foreach (var item in _type2LCameraDict.Values)
        {
            item.DoFixedUpdate();
        }
    }
    public override void DoLateUpdate()
    {
        base.DoLateUpdate();
        foreach (var item in _type2LCameraDict.Values)
        {
            item.DoLateUpdate();
        }
    }
    public override void DoClean()
    {
        // Stops the music named in the scene's row data before any camera or pool is released.
        WEntry.instance.GetManager<WAudioManager>().Stop(sceneLoader.sceneRowData.music);
        foreach (var item in _type2LCameraDict.Values)
        {
            item.DoDestroy();
        }
        _type2LCameraDict.Clear();
        // Clears the listed pools with the flag set to true; WEntityPool, WEffectPool and
        // WTexturePool are registered but not passed here.
        WEntry.instance.GetManager<WPoolManager>().DoClean(new Type[]{
            typeof(WGameObjectPool), typeof(GameAtlasPool), typeof(WPanelPool), typeof(WComponentPool), typeof(WUIEffectPool), typeof(WShaderPool), typeof(WAudioPool), typeof(WMainfestPool), typeof(WSheetDataPool)
        }, true);
        base.DoClean();
    }
    /// <summary>
    /// 彻底终结场景（只有在场景切换或游戏关闭时调用）
    /// </summary>
    public override void DoDestroy()
    {
        // DoClean runs before the base destroy, so cameras and pools are released first.
        DoClean();
        base.DoDestroy();
    }

    /// <summary>
    /// 伟大的泛型方法，如果传入的childTf是实体本身则返回实体本身
    /// </summary>
    public virtual T GetEntityByChildren<T>(Transform childTf) where T : BounceEntity
    {
        // Returns the first entity whose own transform, or whose loaded GameObject's transform,
        // equals childTf; only exact equality is tested, and a type that is not T yields null
        // through the as cast.
        for (int i = 0, len = _allEntityList.Count; i < len; i++)
        {
            if (_allEntityList[i].transform == childTf)
            {
                return _allEntityList[i] as T;
            }
            if (_allEntityList[i].loadGameobject != null && _allEntityList[i].loadGameobject.transform == childTf)
            {
                return _allEntityList[i] as T;
            }
        }
        return null;
    }
    /// <summary>
    /// 获取相机组件
    /// </summary>
    public T GetCamera<T>() where T : WCamera
    {
        var cameraType = typeof(T);
        foreach (var item in _type2LCameraDict.Values)
        {
            // When several cameras match, dictionary enumeration order decides which one is
            // returned; with T as WCamera the first camera in the table comes back.
            if (item.GetType().IsSubclassOf(cameraType) || item.GetType() == cameraType)
            {
                return (T)item;
            }
        }
        return null;
    }

    public override void DoOnGUI()
    {
        base.DoOnGUI();
        foreach (var item in _type2LCameraDict)
        {
            item.Value.DoOnGUI();
        }
    }
}
