// Stand-in for the maker's tween library (Tween.Delay, InvokeAction, ColorTo, PositionTo, ScaleTo, ...): the tweens the game builds.
using System;
using UnityEngine;

namespace Tween
{
    public class Delay : TweenFiniteTime
    {
        public Delay()
        {
        }

        public Delay(float time)
        {
            Time = time;
        }

        internal override void Apply(TweenTarget target, float progress)
        {
        }
    }

    /// <summary>Calls its action once each time it is reached.</summary>
    public class InvokeAction : TweenFiniteTime
    {
        private readonly Action _action;
        private bool _done;

        /// <param name="instant">Accepted for the callers; the stand-in always calls the action in the frame it is reached.</param>
        public InvokeAction(Action action, bool instant = true)
        {
            _action = action;
        }

        protected override void Begin(TweenTarget target)
        {
            _done = false;
        }

        internal override void Apply(TweenTarget target, float progress)
        {
            if (_done)
                return;
            _done = true;
            if (_action != null)
                _action();
        }
    }

    public class DestroyObject : InvokeAction
    {
        public DestroyObject(GameObject gameObject)
            : base(() => UnityEngine.Object.Destroy(gameObject))
        {
        }
    }

    public class ColorTo : TweenFiniteTime
    {
        private readonly Color _to;
        private readonly ColorChannels _channels;
        private Color _from;

        public ColorTo(Color color, float time, ColorChannels channels = ColorChannels.All)
        {
            _to = color;
            _channels = channels;
            Time = time;
        }

        protected override void Begin(TweenTarget target)
        {
            _from = target.Color;
        }

        internal override void Apply(TweenTarget target, float progress)
        {
            var c = _from + (_to - _from) * progress;
            if (_channels == ColorChannels.Alpha)
                c = new Color(_from.r, _from.g, _from.b, c.a);
            target.Color = c;
        }
    }

    public class OpacityTo : TweenFiniteTime
    {
        private float _from;

        public OpacityTo()
        {
        }

        public OpacityTo(float opacity, float time)
        {
            Opacity = opacity;
            Time = time;
        }

        public float Opacity { get; set; }

        protected override void Begin(TweenTarget target)
        {
            _from = target.Color.a;
        }

        internal override void Apply(TweenTarget target, float progress)
        {
            var c = target.Color;
            c.a = _from + (Opacity - _from) * progress;
            target.Color = c;
        }
    }

    /// <summary>Base of the transform tweens: World works on position/rotation, Self on localPosition/localRotation.</summary>
    public abstract class TransformTween : TweenFiniteTime
    {
        protected Axes _axes = Axes.XYZ;

        public Space Space { get; set; } = Space.Self;

        protected Vector3 GetPosition(TweenTarget target)
        {
            return Space == Space.World ? target.transform.position : target.transform.localPosition;
        }

        protected void SetPosition(TweenTarget target, Vector3 value)
        {
            value = Mask(value, GetPosition(target));
            if (Space == Space.World)
                target.transform.position = value;
            else
                target.transform.localPosition = value;
        }

        /// <summary>Takes the axes the tween works on from value, the others from current.</summary>
        protected Vector3 Mask(Vector3 value, Vector3 current)
        {
            return new Vector3((_axes & Axes.X) != 0 ? value.x : current.x,
                               (_axes & Axes.Y) != 0 ? value.y : current.y,
                               (_axes & Axes.Z) != 0 ? value.z : current.z);
        }
    }

    public class PositionTo : TransformTween
    {
        protected Vector3 _to;
        private Vector3 _from;

        public PositionTo(Vector3 position, float time, Space space = Space.Self, Axes axes = Axes.XYZ)
        {
            _to = position;
            Time = time;
            Space = space;
            _axes = axes;
        }

        /// <summary>Moves on x and y only.</summary>
        public PositionTo(float x, float y, float time) : this(new Vector3(x, y, 0), time, Space.Self, Axes.X | Axes.Y)
        {
        }

        protected override void Begin(TweenTarget target)
        {
            _from = GetPosition(target);
        }

        internal override void Apply(TweenTarget target, float progress)
        {
            SetPosition(target, _from + (_to - _from) * progress);
        }
    }

    public class PositionBy : TransformTween
    {
        private Vector3 _from;

        public PositionBy()
        {
        }

        public PositionBy(Vector3 position, float time, Space space = Space.Self)
        {
            Position = position;
            Time = time;
            Space = space;
        }

        public PositionBy(float x, float y, float z, float time, Space space) : this(new Vector3(x, y, z), time, space)
        {
        }

        public PositionBy(float x, float y, float time) : this(new Vector3(x, y, 0), time)
        {
        }

        /// <summary>The offset to move by.</summary>
        public Vector3 Position { get; set; }

        protected override void Begin(TweenTarget target)
        {
            _from = GetPosition(target);
        }

        internal override void Apply(TweenTarget target, float progress)
        {
            SetPosition(target, _from + Position * progress);
        }
    }

    /// <summary>Moves to a random point within rangeX, rangeY of center, picked each time it starts.</summary>
    public class PositionRandom : PositionTo
    {
        private readonly Vector3 _center;
        private readonly float _rangeX;
        private readonly float _rangeY;

        public PositionRandom(Vector3 center, float rangeX, float rangeY, float time, Space space) : base(center, time, space)
        {
            _center = center;
            _rangeX = rangeX;
            _rangeY = rangeY;
        }

        protected override void Begin(TweenTarget target)
        {
            var random = System.Random.Shared;
            _to = _center + new Vector3(_rangeX * (float)(random.NextDouble() * 2 - 1), _rangeY * (float)(random.NextDouble() * 2 - 1), 0);
            base.Begin(target);
        }
    }

    /// <summary>Moves to a point along a curve that bows sideways by bend quarters of the distance, to the left or right.</summary>
    public class PositionDropTo : TransformTween
    {
        private readonly Vector3 _to;
        private readonly float _bend;
        private readonly bool _left;
        private Vector3 _from;
        private Vector3 _control;

        public PositionDropTo(Vector3 position, float time, float bend, bool left, Space space)
        {
            _to = position;
            _bend = bend;
            _left = left;
            Time = time;
            Space = space;
        }

        protected override void Begin(TweenTarget target)
        {
            _from = GetPosition(target);
            var d = _to - _from;
            var side = new Vector3(-d.y, d.x, 0) * (_left ? 0.25f : -0.25f) * _bend;
            _control = _from + d * 0.5f + side;
        }

        internal override void Apply(TweenTarget target, float t)
        {
            float u = 1 - t;
            SetPosition(target, _from * (u * u) + _control * (2 * u * t) + _to * (t * t));
        }
    }

    public class ScaleTo : TransformTween
    {
        private readonly Vector3 _to;
        private Vector3 _from;

        public ScaleTo(Vector3 scale, float time = 1f, Axes axes = Axes.XYZ)
        {
            _to = scale;
            Time = time;
            _axes = axes;
        }

        public ScaleTo(float scale, float time, Axes axes = Axes.XYZ) : this(new Vector3(scale, scale, scale), time, axes)
        {
        }

        protected override void Begin(TweenTarget target)
        {
            _from = target.transform.localScale;
        }

        internal override void Apply(TweenTarget target, float progress)
        {
            target.transform.localScale = Mask(_from + (_to - _from) * progress, target.transform.localScale);
        }
    }

    /// <summary>Turns to the given Euler angles; Quickest takes the short way round on each axis.</summary>
    public class RotationTo : TransformTween
    {
        private readonly Vector3 _angles;
        private Vector3 _from;
        private Vector3 _to;

        public RotationTo(Vector3 angles, float time, RotationDirection direction, Space space, Axes axes)
        {
            _angles = angles;
            Time = time;
            Space = space;
            _axes = axes;
        }

        private Vector3 GetAngles(TweenTarget target)
        {
            return (Space == Space.World ? target.transform.rotation : target.transform.localRotation).eulerAngles;
        }

        protected override void Begin(TweenTarget target)
        {
            _from = GetAngles(target);
            _to = _from + new Vector3(Shortest(_angles.x - _from.x), Shortest(_angles.y - _from.y), Shortest(_angles.z - _from.z));
        }

        internal override void Apply(TweenTarget target, float progress)
        {
            var rotation = Quaternion.Euler(Mask(_from + (_to - _from) * progress, GetAngles(target)));
            if (Space == Space.World)
                target.transform.rotation = rotation;
            else
                target.transform.localRotation = rotation;
        }

        /// <summary>The same turn in -180..180 degrees.</summary>
        private static float Shortest(float degrees)
        {
            degrees %= 360;
            return degrees > 180 ? degrees - 360 : degrees < -180 ? degrees + 360 : degrees;
        }
    }
}
