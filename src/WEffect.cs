/*
 * A pooled visual effect looked up by key in the effect sheet, whose resource loads through
 * WGameObject. When the object arrives, InitGameObject applies any pending sorting order, hides it
 * and starts play if wanted. Play arms a delay timer; DoUpdate shows the object once that timer
 * expires, accumulates play time, and destroys the effect when the row's lastTime is reached,
 * unless lastTime is -1. Stop drops the timer and resets play time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Adv;

public class WEffect : WGameObject
{
    private EffectRowData _rowData;

    public EffectRowData rowData
    {
        get { return _rowData; }
    }

    private WTimer _delayTimer;
    private float _playingTime;
    private bool _setSortingOrder;
    private int _sortingOrder;

    private bool _needPlay = true;
    private List<Renderer> _originRenderList = new List<Renderer>();

    /// <summary>
    /// Falls back to the WEffectPool when no pool is given; a key with no row leaves _rowData null,
    /// loads nothing, and makes DoUpdate, Play and Stop do nothing.
    /// </summary>
    public WEffect(int key, Transform parent = null, WMultInstancePool pool = null)
        : base(pool == null ? WEntry.instance.GetLogic<WEffectPool>() : pool, parent)
    {
        this._rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<EffectSheetData>(string.Empty).GetRowData(key);
        if (_rowData != null)
        {
            LoadGameObject(_rowData.resPath);
        }
    }

    public int sortingOrder
    {
        get
        {
            return _sortingOrder;
        }
        set
        {
            _sortingOrder = value;
            // Renderers are gathered once and sorted by their own order, then each gets the base
            // plus its index, keeping their relative order: base 10 over three renderers gives 10,
            // 11, 12. Before the object loads, the value is only flagged so InitGameObject applies
            // it.
            if (loadGameobject != null && _originRenderList.Count == 0)
            {
                _originRenderList = WTools.ToDynList(loadGameobject.GetComponentsInChildren<Renderer>());
                _originRenderList.Sort(
                    (Renderer x, Renderer y) =>
                    {
                        return x.sortingOrder.CompareTo(y.sortingOrder);
                    }
                );
            }
            else
            {
                _setSortingOrder = true;
            }
            for (int i = 0, max = _originRenderList.Count; i < max; ++i)
            {
                if (_originRenderList[i] != null)
                {                    
                    _originRenderList[i].sortingOrder = _sortingOrder + i;
                }
            }
        }
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            if (_setSortingOrder)
            {
                _setSortingOrder = false;
                sortingOrder = _sortingOrder;
            }

            loadGameobject.transform.localPosition = Vector3.forward * 0.0000001f;
            // Starts hidden; DoUpdate activates it when the delay timer expires.
            loadGameobject.SetActive(false);           

            if (_needPlay)
            {
                Play();
            }
        }
    }

    protected override void CleanGameObject()
    {
        _setSortingOrder = false;
        base.CleanGameObject();
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_rowData != null && !isDestroyed)
        {
            if (_rowData.lastTime != -1 && _playingTime >= _rowData.lastTime)
            {
                DoDestroy();
            }
            if (_delayTimer != null && _delayTimer.IsExpired(false))
            {
                if (!loadGameobject.activeSelf)
                {
                    loadGameobject.SetActive(true);
                }
                _playingTime += Time.deltaTime;
            }
        }
    }

    public override void DoDestroy()
    {
        _delayTimer = null;
        _rowData = null;
        base.DoDestroy();
    }

    public void Play()
    {
        _needPlay = true;
        if (_rowData != null && loadGameobject != null)
        {
            if (_delayTimer == null)
            {
                _delayTimer = new WTimer(_rowData.delayTime);
            }
        }
    }

    public void Stop()
    {
        _needPlay = false;
        if (_rowData != null)
        {
            if (_delayTimer != null)
            {
                _delayTimer = null;
            }
            _playingTime = 0;
        }
    }
}
