using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises pointer down and up on its object as onDown and onUp.
/// </summary>
public class WEventTriggerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onDown;
    public VoidDelegate onUp;

    /// <summary>
    /// The object's listener, added when it has none.
    /// </summary>
    public static WEventTriggerListener Get(GameObject go)
    {
        WEventTriggerListener listener = go.GetComponent<WEventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<WEventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(gameObject);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject);
        }
    }
}
