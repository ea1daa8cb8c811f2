// Stand-in for Unity's engine (UnityEngine.GameObject): components, activation, scene membership.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        /// <summary>Built but not running: a prefab held by Resources, or a scene/clone still being built.</summary>
        internal bool _dormant;
        internal bool _dying;
        /// <summary>The scene of a root object (children use their root's).</summary>
        internal SceneData _scene;
        private Transform _transform;

        /// <summary>A new active root object in the active scene.</summary>
        public GameObject(string name) : this(name, false)
        {
            PlaceIn(Engine.ActiveSceneData);
        }

        internal GameObject(string name, bool dormant)
        {
            this.name = name;
            _dormant = dormant;
            Attach(new Transform());
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer in this stub, while Unity accepts only layers 0 to 31 and
        /// reports an error for other values.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t.gameObject._activeSelf) return false;
                }
                return true;
            }
        }

        /// <summary>Active in hierarchy, running (not a prefab) and not being destroyed: lifecycle calls apply.</summary>
        internal bool IsLive
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    GameObject g = t.gameObject;
                    if (!g._activeSelf || g._dormant || g._dying || g._destroyed) return false;
                }
                return true;
            }
        }

        public Scene scene => new Scene(_transform.root.gameObject._scene);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the [RequireComponent] types first; RectTransform replaces the Transform. Awake/OnEnable run at once on a live object.</summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return _transform;
            if (type == typeof(RectTransform))
            {
                if (!(_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return _transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            Engine.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        /// <summary>This object's, then its children's depth first; inactive objects only if includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            var list = new List<T>(GetComponents<T>());
            foreach (Transform child in _transform._children) list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return list.ToArray();
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
            {
                _transform = t;
                _components.Insert(0, t);
            }
            else
            {
                _components.Add(c);
            }
            Engine.Components.Add(c);
            return c;
        }

        /// <summary>Puts the RectTransform in the Transform's place: same parent, children and local values.</summary>
        internal void ReplaceTransform(RectTransform rt)
        {
            Transform old = _transform;
            _components.Remove(old);
            old._destroyed = true;
            Attach(rt);
            rt._parent = old._parent;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            foreach (Transform child in old._children)
            {
                child._parent = rt;
                rt._children.Add(child);
            }
            rt.localPosition = old._localPosition;
            rt._angle = old._angle;
            rt._localScale = old._localScale;
        }

        /// <summary>Makes this (parentless) object a root of the scene.</summary>
        internal void PlaceIn(SceneData scene)
        {
            if (_scene != null) _scene.Roots.Remove(this);
            _scene = scene;
            if (scene != null) scene.Roots.Add(this);
        }
    }
}
