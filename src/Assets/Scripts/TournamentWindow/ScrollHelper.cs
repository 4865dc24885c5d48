/*
 * Moves vertical scroll content by the negative of the indexed child's local y, either at once or
 * with a speed-based tween that ignores Unity's time scale.
 */
using DG.Tweening;
using UnityEngine;

public static class ScrollHelper
{
    /// speed in units per second; a negative speed scrolls at once
    public static void VerticalScrollToIndex(RectTransform content, int index, float speed, TweenCallback onComplete)
    {
        var target = content.anchoredPosition;
        // An out-of-range index keeps the current position, which then completes at once below.
        if (index >= 0 && index < content.childCount)
        {
            target.y = -content.GetChild(index).localPosition.y;
        }

        if (speed < 0f || target == content.anchoredPosition)
        {
            content.anchoredPosition = target;
            onComplete?.Invoke();
            return;
        }

        // With SetSpeedBased, the second argument is a speed rather than a duration.
        var tween = content.DOAnchorPos(target, speed).SetSpeedBased(true).SetUpdate(true);
        if (onComplete != null)
        {
            tween.OnComplete(onComplete);
        }
    }
}
