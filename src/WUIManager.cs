using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the registered panels, the UI canvas and its camera. Keeps the open panels in order, the
/// last one on top, and drives only those each frame.
/// </summary>
public class WUIManager : WLogicManager
{
    private Camera _camera;
    public Camera camera
    {
        get { return _camera; }
    }

    private Canvas _canvas;
    public Canvas canvas
    {
        get { return _canvas; }
    }

    private List<WPanel> _openPanels = new List<WPanel>();

    /// <summary>
    /// Creates the UI camera and the canvas the panels go under, and registers the framework's
    /// own panels.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        // The canvas is screen-sized at the camera's plane distance (100), one unit per pixel.
        _camera = new GameObject(WDefine.UI_CAMERA_NAME).AddComponent<Camera>();
        _camera.orthographic = true;
        _camera.orthographicSize = Screen.height / 2f;
        _camera.cullingMask = 1 << WDefine.Layer_UI;
        _camera.clearFlags = CameraClearFlags.Depth;
        _camera.transform.position = new Vector3(0f, 0f, -100f);

        GameObject canvasObject = new GameObject(WDefine.UI_CANVAS_NAME, typeof(RectTransform));
        canvasObject.layer = WDefine.Layer_UI;
        ((RectTransform)canvasObject.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        _canvas = canvasObject.AddComponent<Canvas>();
        _canvas.renderMode = RenderMode.ScreenSpaceCamera;
        _canvas.worldCamera = _camera;
        canvasObject.AddComponent<CanvasScaler>();

        AddLogic<WVerifyCachePanel>();
        AddLogic<WLoadingPanel>();
    }

    public T GetPanel<T>() where T : WPanel
    {
        return GetLogic<T>();
    }

    /// <summary>
    /// On first use loads the panel's prefab under the canvas and calls its DoStart. Puts the
    /// panel on top of the open panels of its sortingOrder or lower (an open panel moves there
    /// again), opens it, then calls callback.
    /// </summary>
    public void OpenPanel<T>(bool direct = false, Action<WPanel> callback = null, params object[] args) where T : WPanel
    {
        T panel = GetPanel<T>();
        if (panel.gameObject == null)
        {
            panel.Load(_canvas.transform);
        }

        _openPanels.Remove(panel);
        int index = _openPanels.Count;
        while (index > 0 && _openPanels[index - 1].sortingOrder > panel.sortingOrder)
        {
            --index;
        }
        _openPanels.Insert(index, panel);
        for (int i = index, max = _openPanels.Count; i < max; ++i)
        {
            _openPanels[i].gameObject.transform.SetAsLastSibling();
        }

        Debug.Log("open panel " + panel.prefabName);
        panel.Open(direct, args);
        if (callback != null)
        {
            callback(panel);
        }
    }

    public void ClosePanel<T>(bool direct = false, Action<WPanel> callback = null) where T : WPanel
    {
        ClosePanel(typeof(T), direct, callback);
    }

    /// <summary>
    /// Closes the panel of that type if it is open; calls callback either way.
    /// </summary>
    public void ClosePanel(Type panelType, bool direct = false, Action<WPanel> callback = null)
    {
        WLogic logic;
        _logicDict.TryGetValue(panelType, out logic);
        WPanel panel = logic as WPanel;
        // Leaves the open list first, so that Closed sees the panel below on top.
        if (panel != null && _openPanels.Remove(panel))
        {
            panel.Close(direct);
        }
        if (callback != null)
        {
            callback(panel);
        }
    }

    /// <summary>
    /// Closes every open panel, from the top down, except those of the given types.
    /// </summary>
    public void ClosePanel(Type[] exceptPanelTypes, bool direct = false)
    {
        WPanel[] panels = _openPanels.ToArray();
        for (int i = panels.Length - 1; i >= 0; --i)
        {
            if (Array.IndexOf(exceptPanelTypes, panels[i].GetType()) < 0)
            {
                ClosePanel(panels[i].GetType(), direct);
            }
        }
    }

    public bool IsPanelOnTop(WPanel panel)
    {
        return _openPanels.Count > 0 && _openPanels[_openPanels.Count - 1] == panel;
    }

    public bool IsPanelOnTop<T>() where T : WPanel
    {
        return _openPanels.Count > 0 && _openPanels[_openPanels.Count - 1] is T;
    }

    /// <summary>
    /// Short path of a UI prefab's bundle (panel, component or atlas), e.g.
    /// "bundle_resources/assets/wpanels/home_panel.prefab.bundle".
    /// </summary>
    public string GetUIAssetShortPath(string assetName, UIAssetType assetType)
    {
        string folder;
        switch (assetType)
        {
            case UIAssetType.Panel:
                folder = WDefine.panel_prefab_root;
                break;
            case UIAssetType.Component:
                folder = WDefine.component_prefab_root;
                break;
            default:
                folder = WDefine.atlas_prefab_root;
                break;
        }
        return WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/" + folder.ToLower() + "/" + assetName + ".prefab" + WGlobal.ABBundlSuffix;
    }

    /// <summary>
    /// Drives the open panels only, bottom first; a panel closed meanwhile is skipped.
    /// </summary>
    public override void DoUpdate()
    {
        foreach (WPanel panel in _openPanels.ToArray())
        {
            if (_openPanels.Contains(panel))
            {
                panel.DoUpdate();
            }
        }
    }

    public override void DoLateUpdate()
    {
        foreach (WPanel panel in _openPanels.ToArray())
        {
            if (_openPanels.Contains(panel))
            {
                panel.DoLateUpdate();
            }
        }
    }
}
