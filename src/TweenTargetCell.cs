/*
 * Lets the tween system animate a Cell: TweenTargetCell exposes the Cell's Color as the target's
 * Color, and the extension methods look up the TweenTargetCell for the cell's GameObject through
 * TweenTarget.GetInstance and hand it to TweenManager, together with a tween, a tag or nothing, to
 * start or stop tweens.
 */
using UnityEngine;

public sealed class TweenTargetCell : Tween.TweenTarget
{
    private Cell _target;

    public Cell Target
    {
        get
        {
            // Fetched on first use and cached; it expects a Cell on the same GameObject.
            if (_target == null)
                _target = gameObject.GetComponent<Cell>();

            return _target;
        }
    }

    public override Color Color
    {
        get { return Target.Color; }
        set { Target.Color = value; }
    }
}

public static class TweenTargetCellExtension
{
    public static TweenTargetCell GetTweenTarget(this Cell cell)
    {
        return Tween.TweenTarget.GetInstance<TweenTargetCell>(cell.gameObject);
    }

    public static void RunTween(this Cell cell, Tween.BaseTween tween, Tween.TimeMode timeMode = Tween.TimeMode.Regular)
    {
        Tween.TweenManager.Instance.AddTween(
            Tween.TweenTarget.GetInstance<TweenTargetCell>(cell.gameObject), tween, timeMode);
    }

    public static void StopTween(this Cell cell, Tween.BaseTween tween)
    {
        Tween.TweenManager.Instance.RemoveTween(
            Tween.TweenTarget.GetInstance<TweenTargetCell>(cell.gameObject), tween);
    }

    /// <summary>
    /// Removes tweens by tag rather than by instance.
    /// </summary>
    public static void StopTween(this Cell cell, int tag)
    {
        Tween.TweenManager.Instance.RemoveTween(
            Tween.TweenTarget.GetInstance<TweenTargetCell>(cell.gameObject), tag);
    }

    /// <summary>
    /// Removes the whole target from TweenManager rather than single tweens.
    /// </summary>
    public static void StopAllTweens(this Cell cell)
    {
        Tween.TweenManager.Instance.RemoveTarget(
            Tween.TweenTarget.GetInstance<TweenTargetCell>(cell.gameObject));
    }
}
