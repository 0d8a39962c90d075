using System;

/// <summary>
/// One batch of a WMultBatchLoader: its share of the progress and its load action.
/// </summary>
public class WBatchLoader
{
    public readonly float weight;
    public readonly Action loadAction;

    public WBatchLoader(float weight, Action loadAction)
    {
        this.weight = weight;
        this.loadAction = loadAction;
    }
}
