// Stand-in for Unity's engine (UnityEngine.Object): names, "destroyed equals null", Destroy, Instantiate, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool _destroyed;
        private bool _destroyQueued;

        /// <summary>A component's name is its GameObject's.</summary>
        public string name
        {
            get { return this is Component c && (object)c.gameObject != null ? c.gameObject.name : _name; }
            set
            {
                if (this is Component c && (object)c.gameObject != null) c.gameObject.name = value;
                else _name = value;
            }
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>Takes effect at the end of the frame (OnDisable, OnDestroy; a GameObject takes its children along).</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj._destroyQueued) return;
            obj._destroyQueued = true;
            Engine.PendingDestroy.Add(obj);
        }

        /// <summary>Moves the root object to the scene that survives LoadScene(Single).</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SceneManager.MoveGameObjectToScene(go, new Scene(Engine.DontDestroyScene));
        }

        /// <summary>The first live component of type T on an active object of the loaded scenes, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Engine.Components)
            {
                if (c is T t && !c._destroyed && c.gameObject.IsLive) return t;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Clones the whole hierarchy of original's GameObject (named "(Clone)"), copying serialized fields and
        /// pointing references inside the copied tree at the copies; returns the copy of original. The clone's
        /// local position, rotation and scale are the original's, under parent or at the root of the active scene.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            root.name = src.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            else root.PlaceIn(Engine.ActiveSceneData);
            Engine.Activate(new[] { root });
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { layer = src.layer };
            go._activeSelf = src._activeSelf;
            if (src.transform is RectTransform) go.ReplaceTransform(new RectTransform());
            go.transform.CopyFrom(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src._components)
            {
                if (c is Transform) continue;
                Component n = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
                map[c] = n;
            }
            foreach (Transform child in src.transform._children)
            {
                CloneTree(child.gameObject, map).transform.Attach(go.transform);
            }
            return go;
        }

        /// <summary>Unity's rule: public or [SerializeField] instance fields, not [NonSerialized], static or readonly.</summary>
        private static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f) && TryCopy(f.GetValue(from), f.FieldType, map, out object value)) f.SetValue(to, value);
                }
            }
        }

        /// <summary>A type Unity serializes: primitives, enums, strings, Objects, Unity/user structs, [Serializable] classes, arrays and Lists of them.</summary>
        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            // Nested containers such as a List of Lists or an array of Lists still count as
            // serializable here, unlike Unity, which does not serialize multilevel container
            // types.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            // Any struct outside the core library is copied here even without [Serializable],
            // unlike Unity, which serializes a user struct only when it carries that attribute.
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (!Serializable(type)) return false;
            // Structs are copied as they are, so Object references inside them keep pointing at
            // the original tree rather than at the copies, and a null field of a [Serializable]
            // class stays null; Unity remaps those references and gives the clone a new instance
            // in place of the null.
            if (value == null || type.IsValueType || type == typeof(string)) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out Object mapped)) result = mapped;
                return true;
            }
            if (value is IList list)
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList copy = type.IsArray ? Array.CreateInstance(elem, list.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < list.Count; i++)
                {
                    TryCopy(list[i], elem, map, out object e);
                    if (type.IsArray) copy[i] = e;
                    else copy.Add(e);
                }
                result = copy;
                return true;
            }
            object inst = Activator.CreateInstance(type, true);
            CopyFields(value, inst, map);
            result = inst;
            return true;
        }
    }
}
