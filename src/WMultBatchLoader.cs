using System.Collections.Generic;

/// <summary>
/// Runs its batches in the order added, one per update, after Enter. Progress is the weight of the
/// batches run over the total weight. When done the batch list is cleared, so Enter can run again.
/// </summary>
public class WMultBatchLoader : WLogic
{
    private List<WBatchLoader> _loaders = new List<WBatchLoader>();
    private int _loadedCount;
    private float _loadedWeight;
    private float _totalWeight;

    private EWMultBatchLoaderState _state = EWMultBatchLoaderState.Waiting;
    public EWMultBatchLoaderState state
    {
        get { return _state; }
    }

    public bool isComplete
    {
        get { return _state == EWMultBatchLoaderState.Complete; }
    }

    public float progress
    {
        get { return _totalWeight > 0 ? _loadedWeight / _totalWeight : 0f; }
    }

    public void AddLoader(WBatchLoader loader)
    {
        _loaders.Add(loader);
    }

    /// <summary>
    /// Starts the batches added so far; subclasses add theirs before calling this.
    /// </summary>
    public virtual bool Enter(params object[] args)
    {
        _loadedCount = 0;
        _loadedWeight = 0;
        _totalWeight = 0;
        foreach (WBatchLoader loader in _loaders)
        {
            _totalWeight += loader.weight;
        }
        _state = EWMultBatchLoaderState.Loading;
        return true;
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_state != EWMultBatchLoaderState.Loading)
            return;
        if (_loadedCount < _loaders.Count)
        {
            WBatchLoader loader = _loaders[_loadedCount++];
            loader.loadAction();
            _loadedWeight += loader.weight;
        }
        if (_loadedCount >= _loaders.Count)
        {
            _loaders.Clear();
            _state = EWMultBatchLoaderState.Complete;
        }
    }
}
