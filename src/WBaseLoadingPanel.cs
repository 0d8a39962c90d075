/// <summary>
/// A panel shown while a loading state runs; the state waits for isComplete.
/// </summary>
public abstract class WBaseLoadingPanel : WPanel
{
    public WBaseLoadingPanel(string prefabName, int sortingOrder, bool isUnique)
        : base(prefabName, sortingOrder, isUnique)
    { }

    public abstract bool isComplete { get; }
}
