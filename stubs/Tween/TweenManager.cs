// Stand-in for the maker's tween library (Tween.TweenManager, Tween.TweenTarget): runs every tween each frame on its target.
using System.Collections.Generic;
using UnityEngine;

namespace Tween
{
    /// <summary>
    /// What a tween works on: the GameObject's transform and its colour (a tk2d sprite's or a TextLabel's).
    /// A game class can subclass it to give its own colour (see TweenTargetCell).
    /// </summary>
    public class TweenTarget : MonoBehaviour
    {
        public static T GetInstance<T>(GameObject gameObject) where T : TweenTarget
        {
            var target = gameObject.GetComponent<T>();
            return target != null ? target : gameObject.AddComponent<T>();
        }

        public virtual Color Color
        {
            get
            {
                var sprite = GetComponent<tk2dBaseSprite>();
                if (sprite != null)
                    return sprite.color;
                var label = GetComponent<TextLabel>();
                return label != null ? label.Color : Color.white;
            }
            set
            {
                var sprite = GetComponent<tk2dBaseSprite>();
                if (sprite != null)
                    sprite.color = value;
                var label = GetComponent<TextLabel>();
                if (label != null)
                    label.Color = value;
            }
        }
    }

    /// <summary>Created on first use; advances every running tween once a frame.</summary>
    public class TweenManager : MonoBehaviour
    {
        private sealed class Running
        {
            public TweenTarget Target;
            public BaseTween Tween;
            public bool Removed;
        }

        private static TweenManager _instance;
        private readonly List<Running> _running = new List<Running>();

        public static TweenManager Instance => _instance != null ? _instance : (_instance = Game.InitSingleton<TweenManager>());

        /// <param name="timeMode">Regular, the only mode: tweens follow Time.timeScale.</param>
        public void AddTween(TweenTarget target, BaseTween tween, TimeMode timeMode)
        {
            tween.Start(target);
            _running.Add(new Running { Target = target, Tween = tween });
        }

        public void RemoveTween(TweenTarget target, BaseTween tween)
        {
            Remove(r => ReferenceEquals(r.Target, target) && r.Tween == tween);
        }

        public void RemoveTween(TweenTarget target, int tag)
        {
            Remove(r => ReferenceEquals(r.Target, target) && r.Tween.Tag == tag);
        }

        public void RemoveTarget(TweenTarget target)
        {
            Remove(r => ReferenceEquals(r.Target, target));
        }

        private void Remove(System.Predicate<Running> match)
        {
            foreach (var r in _running)
            {
                if (match(r))
                    r.Removed = true;
            }
            _running.RemoveAll(match);
        }

        private void Update()
        {
            // A tween's action may add or remove tweens: the ones added now start next frame.
            foreach (var r in _running.ToArray())
            {
                if (r.Removed)
                    continue;
                if (r.Target == null)
                {
                    // The target was destroyed: its tweens stop.
                    Remove(x => x.Target == null);
                    continue;
                }
                if (r.Tween.Step(r.Target, Time.deltaTime))
                    Remove(x => x == r);
            }
        }
    }
}
