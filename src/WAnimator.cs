using System;
using UnityEngine;

/// <summary>
/// Wraps an entity's Animator and reports the current state of layer 0 each update.
/// </summary>
public class WAnimator : WLogic
{
    public Animator animator { get; set; }

    /// <summary>
    /// (state short name hash, normalized time)
    /// </summary>
    public event Action<int, float> onNormalizedTimeUpdate;

    public WAnimator()
    { }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (animator != null && onNormalizedTimeUpdate != null)
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            onNormalizedTimeUpdate(info.shortNameHash, info.normalizedTime);
        }
    }
}
