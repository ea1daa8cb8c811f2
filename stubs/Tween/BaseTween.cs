// Stand-in for the maker's tween library (Tween.BaseTween and its composites): tweens advanced frame by frame by TweenManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tween
{
    [Flags]
    public enum Axes
    {
        X = 1,
        Y = 2,
        Z = 4,
        XYZ = X | Y | Z,
        All = XYZ
    }

    public enum ColorChannels
    {
        All,
        Alpha
    }

    public enum RotationDirection
    {
        Quickest
    }

    public enum TimeMode
    {
        /// <summary>Follows Time.timeScale.</summary>
        Regular
    }

    public abstract class BaseTween
    {
        /// <summary>Lets TweenManager.RemoveTween(target, tag) stop tweens by tag.</summary>
        public int Tag { get; set; }

        /// <summary>Called when the tween is reached: resets it and reads its start values.</summary>
        internal abstract void Start(TweenTarget target);

        /// <summary>Advances the tween by dt seconds; true once it is over.</summary>
        internal abstract bool Step(TweenTarget target, float dt);
    }

    /// <summary>A tween with a duration, applied by its progress (0 at the start, 1 at the end).</summary>
    public abstract class TweenFiniteTime : BaseTween
    {
        private float _elapsed;

        public virtual float Time { get; set; }

        internal override void Start(TweenTarget target)
        {
            _elapsed = 0;
            Begin(target);
        }

        internal override bool Step(TweenTarget target, float dt)
        {
            _elapsed += dt;
            float time = Time;
            Apply(target, time > 0 ? Math.Min(1f, _elapsed / time) : 1f);
            return _elapsed >= time;
        }

        protected virtual void Begin(TweenTarget target)
        {
        }

        internal abstract void Apply(TweenTarget target, float progress);
    }

    /// <summary>Tweens given in the constructor or by a collection initializer.</summary>
    public abstract class TweenGroup : TweenFiniteTime, IEnumerable
    {
        protected readonly List<TweenFiniteTime> _tweens = new List<TweenFiniteTime>();

        public void Add(TweenFiniteTime tween)
        {
            _tweens.Add(tween);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _tweens.GetEnumerator();
        }
    }

    /// <summary>Runs its tweens one after another; each starts when the previous one is over.</summary>
    public class Sequence : TweenGroup
    {
        private int _current;
        private bool _currentStarted;

        public Sequence(params TweenFiniteTime[] tweens)
        {
            _tweens.AddRange(tweens);
        }

        /// <summary>Summed in float, step by step, as Apply adds up the step starts, so the last step always runs.</summary>
        public override float Time
        {
            get
            {
                float time = 0;
                foreach (var tween in _tweens)
                    time += tween.Time;
                return time;
            }
        }

        protected override void Begin(TweenTarget target)
        {
            _current = 0;
            _currentStarted = false;
        }

        internal override void Apply(TweenTarget target, float progress)
        {
            float time = progress * Time;
            float start = 0;
            for (int i = 0; i < _tweens.Count; i++)
            {
                var tween = _tweens[i];
                float duration = tween.Time;
                if (i >= _current)
                {
                    if (!_currentStarted)
                    {
                        tween.Start(target);
                        _currentStarted = true;
                    }
                    bool over = time >= start + duration;
                    tween.Apply(target, over ? 1f : (time - start) / duration);
                    if (!over)
                        return;
                    _current = i + 1;
                    _currentStarted = false;
                }
                start += duration;
            }
        }
    }

    /// <summary>Runs its tweens together; it lasts as long as the longest.</summary>
    public class Union : TweenGroup
    {
        public Union(params TweenFiniteTime[] tweens)
        {
            _tweens.AddRange(tweens);
        }

        public override float Time => _tweens.Max(tween => tween.Time);

        protected override void Begin(TweenTarget target)
        {
            foreach (var tween in _tweens)
                tween.Start(target);
        }

        internal override void Apply(TweenTarget target, float progress)
        {
            float time = progress * Time;
            // An ease may overshoot (progress > 1); the members then overshoot with it.
            foreach (var tween in _tweens)
                tween.Apply(target, tween.Time > 0 ? Math.Min(time / tween.Time, Math.Max(progress, 1f)) : 1f);
        }
    }

    /// <summary>Restarts its tween each time it is over, until removed.</summary>
    public class RepeatForever : BaseTween
    {
        private readonly TweenFiniteTime _tween;

        public RepeatForever(TweenFiniteTime tween)
        {
            _tween = tween;
        }

        internal override void Start(TweenTarget target)
        {
            _tween.Start(target);
        }

        internal override bool Step(TweenTarget target, float dt)
        {
            if (_tween.Step(target, dt))
                _tween.Start(target);
            return false;
        }
    }

    /// <summary>Base of the eases: runs the inner tween with its progress reshaped.</summary>
    public abstract class TweenEase : TweenFiniteTime
    {
        private readonly TweenFiniteTime _tween;

        protected TweenEase(TweenFiniteTime tween)
        {
            _tween = tween;
        }

        public override float Time => _tween.Time;

        protected override void Begin(TweenTarget target)
        {
            _tween.Start(target);
        }

        internal override void Apply(TweenTarget target, float progress)
        {
            _tween.Apply(target, Ease(progress));
        }

        protected abstract float Ease(float t);
    }

    public class EaseExponentialIn : TweenEase
    {
        public EaseExponentialIn(TweenFiniteTime tween) : base(tween)
        {
        }

        protected override float Ease(float t)
        {
            return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
        }
    }

    public class EaseExponentialOut : TweenEase
    {
        public EaseExponentialOut(TweenFiniteTime tween) : base(tween)
        {
        }

        protected override float Ease(float t)
        {
            return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
        }
    }

    public class EaseExponentialInOut : TweenEase
    {
        public EaseExponentialInOut(TweenFiniteTime tween) : base(tween)
        {
        }

        protected override float Ease(float t)
        {
            if (t <= 0 || t >= 1)
                return t <= 0 ? 0 : 1;
            return t < 0.5f ? 0.5f * MathF.Pow(2, 10 * (2 * t - 1)) : 0.5f * (2 - MathF.Pow(2, -10 * (2 * t - 1)));
        }
    }

    /// <summary>Overshoots and swings back to the end value; period is the length of a swing in progress units.</summary>
    public class EaseElasticOut : TweenEase
    {
        private readonly float _period;

        public EaseElasticOut(TweenFiniteTime tween, float period = 0.3f) : base(tween)
        {
            _period = period;
        }

        protected override float Ease(float t)
        {
            if (t <= 0 || t >= 1)
                return t <= 0 ? 0 : 1;
            return MathF.Pow(2, -10 * t) * MathF.Sin((t - _period / 4) * 2 * MathF.PI / _period) + 1;
        }
    }
}
