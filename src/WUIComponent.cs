using UnityEngine;

/// <summary>
/// UI logic built on a GameObject. Subclasses that load their own object set it once it is there.
/// </summary>
public class WUIComponent : WLogic
{
    public WUIComponent(GameObject gameObject)
    {
        _gameObject = gameObject;
    }

    protected WUIComponent()
    { }

    protected GameObject _gameObject;
    public GameObject gameObject
    {
        get { return _gameObject; }
    }

    /// <summary>
    /// Called once the object is there, before the first use.
    /// </summary>
    public virtual void DoStart()
    { }

    /// <summary>
    /// Component T on the node named nodeName: a direct child first, then the same search under
    /// each child in turn. Null when no node has that name.
    /// </summary>
    public T GetComponentInNode<T>(string nodeName) where T : Component
    {
        Transform node = FindNode(_gameObject.transform, nodeName);
        return node != null ? node.GetComponent<T>() : null;
    }

    private static Transform FindNode(Transform parent, string nodeName)
    {
        Transform node = parent.Find(nodeName);
        for (int i = 0, max = parent.childCount; node == null && i < max; ++i)
        {
            node = FindNode(parent.GetChild(i), nodeName);
        }
        return node;
    }
}
