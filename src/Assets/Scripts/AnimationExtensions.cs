/*
 * Extension methods that pop a panel open or shut by scaling it between zero and full size over
 * 0.4 seconds, then run an optional callback when the tween finishes.
 */
using DG.Tweening;
using UnityEngine;

public static class AnimationExtensions
{
  public static void AnimateOpen(this Transform panel, TweenCallback callback = null)
  {
    panel.localScale = Vector3.zero;

    // SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale is
    // zero.
    var tween = panel.DOScale(Vector3.one, 0.4f).SetUpdate(true);

    if (callback != null)
    {
      tween.OnComplete(callback);
    }
  }

  public static void AnimateClose(this Transform panel, TweenCallback callback = null)
  {
    panel.localScale = Vector3.one;

    var tween = panel.DOScale(Vector3.zero, 0.4f).SetUpdate(true);

    if (callback != null)
    {
      tween.OnComplete(callback);
    }
  }
}
