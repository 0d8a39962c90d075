using UnityEngine;

/// <summary>
/// A camera object made under the given parent (or at the root when null).
/// </summary>
public class WCamera : WLogic
{
    private Camera _camera;
    public Camera camera
    {
        get { return _camera; }
    }

    public Transform transform
    {
        get { return _camera.transform; }
    }

    public WCamera(Transform parent)
    {
        GameObject go = new GameObject(GetType().Name);
        go.transform.SetParent(parent);
        _camera = go.AddComponent<Camera>();
    }

    /// <summary>
    /// Destroys the camera object.
    /// </summary>
    public override void DoDestroy()
    {
        base.DoDestroy();
        Object.Destroy(_camera.gameObject);
    }
}
