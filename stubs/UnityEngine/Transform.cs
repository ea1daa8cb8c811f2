// Stand-in for Unity's engine (UnityEngine.Transform, RectTransform, Space): the hierarchy and 2D placement (rotation about z only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    /// <summary>Local position, z angle and scale; world values go through the parents (scale, then rotate, then move).</summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal float _angle;
        internal Vector3 _localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root => _parent == null ? this : _parent.root;

        /// <summary>worldPositionStays keeps the world position, angle and scale; an unparented object stays in its scene.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _parent)) return;
            Vector3 pos = position, scale = lossyScale;
            float angle = WorldAngle;
            var scene = root.gameObject._scene;
            if (_parent != null) _parent._children.Remove(this);
            Attach(parent);
            gameObject.PlaceIn(parent == null ? scene : null);
            if (worldPositionStays)
            {
                position = pos;
                _angle = angle - (parent == null ? 0f : parent.WorldAngle);
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Refresh(gameObject);
        }

        internal void Attach(Transform parent)
        {
            _parent = parent;
            if (parent != null) parent._children.Add(this);
        }

        public virtual Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
            }
        }

        internal float WorldAngle => _parent == null ? _angle : _parent.WorldAngle + _angle;

        /// <summary>
        /// Only the z angle is stored, so any x or y part of an assigned quaternion is dropped,
        /// unlike Unity, which keeps the full rotation.
        /// </summary>
        public Quaternion localRotation
        {
            get { return Quaternion.Euler(0f, 0f, _angle); }
            set { _angle = AngleOf(value); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0f, 0f, WorldAngle); }
            // As with localRotation, only the z angle of the assigned world rotation is kept,
            // measured against the parents' summed z angles.
            set { _angle = AngleOf(value) - (_parent == null ? 0f : _parent.WorldAngle); }
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        /// <summary>Along this object's rotated axes (not scaled), as Unity's Space.Self.</summary>
        public void Translate(Vector3 translation)
        {
            position += Rotate(translation, WorldAngle);
        }

        /// <summary>Only z counts (2D).</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _angle += zAngle;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = Rotate(new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z), _angle) + localPosition;
            return _parent == null ? q : _parent.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Rotate((_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition, -_angle);
            return new Vector3(Div(q.x, _localScale.x), Div(q.y, _localScale.y), Div(q.z, _localScale.z));
        }

        internal virtual void CopyFrom(Transform src)
        {
            _localPosition = src._localPosition;
            _angle = src._angle;
            _localScale = src._localScale;
        }

        private static float AngleOf(Quaternion q) => (float)(2.0 * Math.Atan2(q.z, q.w) * 180.0 / Math.PI);

        private static Vector3 Rotate(Vector3 v, float degrees)
        {
            if (degrees == 0f) return v;
            double r = degrees * Math.PI / 180.0;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }

    /// <summary>
    /// A UI rectangle: its size is the parent rect's size times (anchorMax - anchorMin) plus sizeDelta;
    /// anchoredPosition is the pivot's offset from the anchors' reference point, and localPosition follows from it.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _anchored;

        public Vector2 anchorMin { get { return _anchorMin; } set { _anchorMin = value; } }
        public Vector2 anchorMax { get { return _anchorMax; } set { _anchorMax = value; } }
        public Vector2 pivot { get { return _pivot; } set { _pivot = value; } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }

        private Rect ParentRect => _parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = pr.width * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
                float h = pr.height * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
                return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(_anchored.x - _sizeDelta.x * _pivot.x, _anchored.y - _sizeDelta.y * _pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                _sizeDelta -= d;
                _anchored += new Vector2(d.x * (1f - _pivot.x), d.y * (1f - _pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(_anchored.x + _sizeDelta.x * (1f - _pivot.x), _anchored.y + _sizeDelta.y * (1f - _pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                _sizeDelta += d;
                _anchored += new Vector2(d.x * _pivot.x, d.y * _pivot.y);
            }
        }

        /// <summary>The point of the parent rect, in its local space, that anchoredPosition is measured from.</summary>
        private Vector2 AnchorReference()
        {
            Rect pr = ParentRect;
            return new Vector2(pr.x + pr.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
                               pr.y + pr.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 r = AnchorReference();
                return new Vector3(r.x + _anchored.x, r.y + _anchored.y, _localPosition.z);
            }
            set
            {
                Vector2 r = AnchorReference();
                _anchored = new Vector2(value.x - r.x, value.y - r.y);
                _localPosition = value;
            }
        }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            var s = (RectTransform)src;
            _anchorMin = s._anchorMin;
            _anchorMax = s._anchorMax;
            _pivot = s._pivot;
            _sizeDelta = s._sizeDelta;
            _anchored = s._anchored;
        }
    }
}
