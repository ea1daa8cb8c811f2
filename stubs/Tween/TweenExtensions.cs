// Stand-in for the maker's tween library (its global extensions): runs and stops tweens on any component's GameObject.
using Tween;
using UnityEngine;

public static class TweenExtensions
{
    public static void RunTween(this Component component, BaseTween tween)
    {
        TweenManager.Instance.AddTween(TweenTarget.GetInstance<TweenTarget>(component.gameObject), tween, TimeMode.Regular);
    }

    public static void StopAllTweens(this Component component)
    {
        TweenManager.Instance.RemoveTarget(TweenTarget.GetInstance<TweenTarget>(component.gameObject));
    }
}
