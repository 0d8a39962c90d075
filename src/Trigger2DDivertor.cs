using System;
using UnityEngine;

/// <summary>
/// Raises its object's 2D trigger-enter message as an event.
/// </summary>
public class Trigger2DDivertor : MonoBehaviour
{
    public event Action<Collider2D> onTriggerEnter2D;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (onTriggerEnter2D != null)
        {
            onTriggerEnter2D(collider);
        }
    }
}
