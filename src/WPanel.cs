using UnityEngine;

/// <summary>
/// A panel on an instance of its prefab from WPanelPool, opened and closed by WUIManager. Open and
/// Close show or hide it at once, then call Opened or Closed; while open it follows
/// ClientConfig.onLanguageChange through UpdateLanguage.
/// </summary>
public abstract class WPanel : WUIComponent
{
    /// <summary>
    /// Open panels are kept in sortingOrder, the most recently opened on top among equal orders.
    /// </summary>
    public WPanel(string prefabName, int sortingOrder, bool isUnique = false)
    {
        _prefabName = prefabName;
        _sortingOrder = sortingOrder;
    }

    private string _prefabName;
    public string prefabName
    {
        get { return _prefabName; }
    }

    private int _sortingOrder;
    public int sortingOrder
    {
        get { return _sortingOrder; }
    }

    /// <summary>
    /// WDefine.Opened or WDefine.Closed.
    /// </summary>
    private string _state = WDefine.Closed;
    public string state
    {
        get { return _state; }
    }

    private CanvasGroup _canvasGroup;
    public CanvasGroup canvasGroup
    {
        get { return _canvasGroup; }
    }

    private string shortPath
    {
        get { return WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(_prefabName, UIAssetType.Panel); }
    }

    public void PreLoad()
    {
        WEntry.instance.GetLogic<WPanelPool>().Preload(shortPath);
    }

    /// <summary>
    /// Takes an instance of the prefab, hidden under parent, and calls DoStart.
    /// </summary>
    public void Load(Transform parent)
    {
        // The pool calls back at once with the instance.
        WEntry.instance.GetLogic<WPanelPool>().GetObjectNoSync(shortPath, (path, asset, args) =>
        {
            _gameObject = asset as GameObject;
        });
        _gameObject.SetActive(false);
        _gameObject.transform.SetParent(parent, false);
        WTools.SetLayer(_gameObject, WDefine.Layer_UI, true);
        _canvasGroup = _gameObject.GetComponent<CanvasGroup>();
        if (_canvasGroup == null)
        {
            _canvasGroup = _gameObject.AddComponent<CanvasGroup>();
        }
        DoStart();
    }

    public virtual void Open(bool direct = false, params object[] args)
    {
        _gameObject.SetActive(true);
        UpdateLanguage(ClientConfig.LANGUAGE);
        // Removed first so that opening an open panel again doesn't subscribe twice.
        ClientConfig.onLanguageChange -= UpdateLanguage;
        ClientConfig.onLanguageChange += UpdateLanguage;
        _state = WDefine.Opened;
        Opened();
    }

    public virtual void Close(bool direct = false)
    {
        ClientConfig.onLanguageChange -= UpdateLanguage;
        _gameObject.SetActive(false);
        _state = WDefine.Closed;
        Closed();
    }

    protected virtual void Opened()
    { }

    protected virtual void Closed()
    { }

    public virtual void UpdateLanguage(SystemLanguage currentLanguage)
    { }

    /// <summary>
    /// Destroys the panel's object with it.
    /// </summary>
    public override void DoDestroy()
    {
        ClientConfig.onLanguageChange -= UpdateLanguage;
        if (!isDestroyed && _gameObject != null)
        {
            Object.Destroy(_gameObject);
        }
        base.DoDestroy();
    }
}
