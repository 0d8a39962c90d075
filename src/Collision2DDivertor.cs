/*
 * Lets other code handle this object's 2D collisions by subscribing to its two events.
 */
using System;
using UnityEngine;

/// <summary>
/// Raises its object's 2D collision messages as events.
/// </summary>
public class Collision2DDivertor : MonoBehaviour
{
    public event Action<Collision2D> onCollisionEnter2D;
    public event Action<Collision2D> onCollisionExit2D;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // With no subscriber the event is null, so the message is dropped.
        if (onCollisionEnter2D != null)
        {
            onCollisionEnter2D(collision);
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (onCollisionExit2D != null)
        {
            onCollisionExit2D(collision);
        }
    }
}
