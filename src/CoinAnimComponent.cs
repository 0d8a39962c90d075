/*
 * Pooled UI component that waits 1.5 seconds, moves its RectTransform to a world-space target over
 * 2 seconds on unscaled time, then destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class CoinAnimComponent : WPoolUIComponent
{
    public CoinAnimComponent(Transform parent, Vector3 endValue)
        : base(string.Empty, parent)
    {
        StartDoTweenMove(endValue);
    }

    private void StartDoTweenMove(Vector3 endValue)
    {
        Tweener tweener = rectTf.DOMove(endValue, 2f)
            .SetUpdate(true)
            .SetDelay(1.5f);
        tweener.OnComplete(() =>
        {
            DoDestroy();
        });
    }
}
