using UnityEngine;

/// <summary>
/// UI component on one instance of a component prefab from WComponentPool, placed under a parent.
/// DoDestroy returns the instance to the pool.
/// </summary>
public class WPoolUIComponent : WUIComponent
{
    public WPoolUIComponent(string prefabName, Transform parent)
    {
        string shortPath = WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(prefabName, UIAssetType.Component);
        // The pool calls back at once with the instance.
        WEntry.instance.GetLogic<WComponentPool>().GetObjectNoSync(shortPath, (path, asset, args) =>
        {
            _gameObject = asset as GameObject;
        });
        _gameObject.transform.SetParent(parent, false);
        _rectTf = _gameObject.transform as RectTransform;
        DoStart();
    }

    private RectTransform _rectTf;
    public RectTransform rectTf
    {
        get { return _rectTf; }
    }

    public override void DoDestroy()
    {
        if (!isDestroyed)
        {
            WEntry.instance.GetLogic<WComponentPool>().RetrieveObject(_gameObject);
        }
        base.DoDestroy();
    }
}
