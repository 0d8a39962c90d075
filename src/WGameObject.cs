/*
 * A WLogic that owns a holder transform and loads one pooled GameObject under it. LoadGameObject
 * only records the path and raises a flag; the next DoUpdate makes the asynchronous pool request,
 * and the callback keeps the asset only if this object is alive and the path still matches,
 * otherwise the asset goes back to the pool. InitGameObject parents and resets the loaded object,
 * CleanGameObject returns it, and DoDestroy unloads it and returns a holder that came from the
 * pool.
 */
using System;
using UnityEngine;

public abstract class WGameObject : WLogic
{
    /// <summary>
    /// With no parent, a pooled empty GameObject becomes the holder and is reset to the origin; a
    /// given parent is itself used as the holder, so it is renamed and moved to the default layer.
    /// </summary>
    public WGameObject(WMultInstancePool pool, Transform parent = null)
    {
        _pool = pool;

        this._specifyTransfram = parent;
        if (_specifyTransfram != null)
        {
            _transform = _specifyTransfram;
        }
        else
        {
            _transform = WEntry.instance.GetLogic<WGameObjectPool>().GetObjectSync<GameObject>().transform;
            _transform.position = Vector3.zero;
            _transform.localEulerAngles = Vector3.zero;
            _transform.localScale = Vector3.one;
        }
        transform.gameObject.name = name;
        WTools.SetLayer(transform.gameObject, WDefine.Layer_Default);
    }

    public virtual string name
    {
        get
        {
            return GetType().ToString();
        }
        set
        {

        }
    }

    #region Gos



    private Transform _transform;
    public Transform transform
    {
        get
        {
            return _transform;
        }
    }

    protected string _bundlePath;
    private GameObject _loadGameobject;
    public GameObject loadGameobject
    {
        get { return _loadGameobject; }
    }

    private WMultInstancePool _pool;
    public WMultInstancePool pool
    {
        get { return _pool; }
    }

    private Transform _specifyTransfram;
    public Transform specifyTransfram
    {
        get
        {
            return _specifyTransfram;
        }
    }

    #endregion
    public void LoadGameObject(string shortPath, bool forceUpdate = false)
    {
        // The same path is ignored unless forceUpdate is set; a different path first returns any
        // loaded object to the pool.
        if (shortPath != _bundlePath || forceUpdate)
        {
            if (loadGameobject != null)
            {
                CleanGameObject();
            }
            this._bundlePath = shortPath;

            if (!string.IsNullOrEmpty(_bundlePath))
            {
                _needLoad = true;
            }
            else
            {
                // An empty path cancels a request still waiting for that update.
                _needLoad = false;
            }
        }
    }

    private bool _needLoad;
    private void OnGameObjectLoadComplete(string shortPath, UnityEngine.Object asset, params object[] args)
    {
        // A late callback for an older path, or one arriving after destroy, returns its asset
        // instead of replacing the current object.
        if(!this.isDestroyed && shortPath == this._bundlePath)
        {
            _loadGameobject = asset as GameObject;
            InitGameObject();
        }
        else
        {
            if(_pool != null)
                _pool.RetrieveObject(asset);
        }
    }

    protected virtual void CleanGameObject()
    { 
        if(_pool != null)
            _pool.RetrieveObject(_loadGameobject);
        _loadGameobject = null;
    }

	protected virtual void InitGameObject()
    {
        if (_loadGameobject != null)
        {
            _loadGameobject.transform.SetParent(_transform);
            _loadGameobject.transform.localPosition = Vector3.zero;
            _loadGameobject.transform.localEulerAngles = Vector3.zero;
            _loadGameobject.transform.localScale = Vector3.one;
            WTools.SetLayer(_loadGameobject, _transform.gameObject.layer);
        }
    }

    #region DoX
    public override void DoUpdate()
    {
        if (_needLoad)
        {
            if (_pool != null)
            {
                _pool.GetObjectNoSync(this._bundlePath, OnGameObjectLoadComplete);
            }
            else
            {
                Debug.LogWarning("未指定LGameObject使用的内存池，无法加载对象!");
            }
            _needLoad = false;
        }
    }

	public override void DoDestroy()
	{
        if(loadGameobject != null)
            LoadGameObject(string.Empty, true);

        if (_specifyTransfram == null)
            WEntry.instance.GetLogic<WGameObjectPool>().RetrieveObject(_transform.gameObject);
		_specifyTransfram = null;
        _transform = null;
		base.DoDestroy();
	}
    #endregion
}
