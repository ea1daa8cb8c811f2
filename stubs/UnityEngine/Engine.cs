// Stand-in for Unity's engine (its player loop): boots a scene, steps frames and sends the scripts' lifecycle calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's handle on the stand-in engine (not a Unity API).</summary>
    public static class Engine
    {
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<SceneData> Scenes = new List<SceneData>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static SceneData ActiveScene;
        private static SceneData _dontDestroy;

        /// <summary>
        /// Only these eight messages are ever sent here, unlike Unity, which also calls
        /// FixedUpdate, OnApplicationQuit, OnApplicationFocus and its other messages.
        /// </summary>
        private const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, LateUpdate = 4, OnDisable = 5, OnDestroy = 6, OnApplicationPause = 7;
        private static readonly string[] MethodNames = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy", "OnApplicationPause" };
        private static readonly Dictionary<Type, MethodInfo[]> Methods = new Dictionary<Type, MethodInfo[]>();

        /// <summary>Folder holding Resources/ and Scenes/.</summary>
        public static string DataRoot { get; set; } = AppContext.BaseDirectory;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        internal static SceneData ActiveSceneData
        {
            get
            {
                if (ActiveScene == null)
                {
                    ActiveScene = new SceneData("Untitled") { Loaded = true };
                    Scenes.Add(ActiveScene);
                }
                return ActiveScene;
            }
        }

        internal static SceneData DontDestroyScene => _dontDestroy ??= new SceneData("DontDestroyOnLoad") { Loaded = true };

        /// <summary>Drops everything (no callbacks) and loads Scenes/sceneName.json as the only, active scene.</summary>
        public static void Boot(string sceneName)
        {
            foreach (Component c in Components)
            {
                c._destroyed = true;
                c.gameObject._destroyed = true;
            }
            Components.Clear();
            Scenes.Clear();
            PendingDestroy.Clear();
            Coroutines.Clear();
            ActiveScene = null;
            _dontDestroy = null;
            Resources.Clear();
            Time.Reset();
            Input.Reset();
            QuitRequested = false;
            SceneManager.LoadScene(sceneName);
        }

        /// <summary>One frame of 1/60 s: Start, Update, coroutines, LateUpdate, EngineTick, then the end-of-frame destroys.</summary>
        public static void Step()
        {
            Time.Advance();
            Input.BeginFrame();
            Component[] all = Components.ToArray();
            foreach (Component c in all)
            {
                if (c is MonoBehaviour b && b._onEnabled && !b._started && !b._destroyed)
                {
                    b._started = true;
                    if (Call(b, Start) is IEnumerator routine) b.StartCoroutine(routine);
                }
            }
            RunAll(all, Update);
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (!co.Done && co.Ready) co.Advance();
            }
            RunAll(all, LateUpdate);
            foreach (Component c in all)
            {
                if (!c._destroyed && c.gameObject.IsLive) c.EngineTick();
            }
            for (int round = 0; PendingDestroy.Count > 0 && round < 100; round++)
            {
                Object[] pending = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in pending) DestroyNow(o);
            }
            Components.RemoveAll(c => c._destroyed);
            Coroutines.RemoveAll(c => c.Done);
            SceneManager.CompletePending();
            Input.EndFrame();
        }

        /// <summary>Steps ceil(seconds * 60) frames.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>OnApplicationPause(paused) to every script of an active object.</summary>
        public static void SetPaused(bool paused)
        {
            foreach (Component c in Components.ToArray())
            {
                if (c is MonoBehaviour b && b._awake && !b._destroyed && b.gameObject.IsLive) Call(b, OnApplicationPause, paused);
            }
        }

        /// <summary>Input.GetKeyDown(key) is true during the next Step only.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>Every active GameObject of the loaded scenes (then DontDestroyOnLoad), depth first.</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            var scenes = new List<SceneData>(Scenes);
            if (_dontDestroy != null) scenes.Add(_dontDestroy);
            foreach (SceneData s in scenes)
            {
                foreach (GameObject root in s.Roots) AddActive(root, list);
            }
            return list;
        }

        private static void AddActive(GameObject go, List<GameObject> list)
        {
            if (go._destroyed || !go._activeSelf) return;
            list.Add(go);
            foreach (Transform child in go.transform._children) AddActive(child.gameObject, list);
        }

        private static void RunAll(Component[] all, int method)
        {
            foreach (Component c in all)
            {
                if (c is MonoBehaviour b && b._started && b._onEnabled && !b._destroyed) Call(b, method);
            }
        }

        /// <summary>Lets freshly built objects (scene roots, a clone) run: Awake/OnEnable of the active ones, in order.</summary>
        internal static void Activate(IList<GameObject> roots)
        {
            foreach (GameObject root in roots) Wake(root);
            foreach (GameObject root in roots) Refresh(root);
        }

        private static void Wake(GameObject go)
        {
            go._dormant = false;
            foreach (Transform child in go.transform._children) Wake(child.gameObject);
        }

        /// <summary>Brings the scripts of go and its children in line with their state (Awake, OnEnable, OnDisable).</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go._components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform._children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour b) || b._destroyed) return;
            if (!b._awake && b.gameObject.IsLive)
            {
                b._awake = true;
                Call(b, Awake);
            }
            bool live = b.gameObject.IsLive;
            bool on = live && b._enabled;
            if (on && !b._onEnabled)
            {
                b._onEnabled = true;
                Call(b, OnEnable);
            }
            else if (!on && b._onEnabled)
            {
                b._onEnabled = false;
                Call(b, OnDisable);
            }
            if (!live) b.StopAllCoroutines();
        }

        private static void DestroyNow(Object o)
        {
            if (o._destroyed) return;
            if (o is GameObject go)
            {
                go._dying = true;
                Refresh(go);
                Transform parent = go.transform._parent;
                if (parent != null) parent._children.Remove(go.transform);
                else go.PlaceIn(null);
                Kill(go);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b._onEnabled)
                    {
                        b._onEnabled = false;
                        Call(b, OnDisable);
                    }
                    b.StopAllCoroutines();
                    if (b._awake) Call(b, OnDestroy);
                }
                c._destroyed = true;
                c.gameObject._components.Remove(c);
            }
            else
            {
                o._destroyed = true;
            }
        }

        private static void Kill(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour b && b._awake) Call(b, OnDestroy);
                c._destroyed = true;
            }
            foreach (Transform child in go.transform._children.ToArray()) Kill(child.gameObject);
            go._destroyed = true;
        }

        /// <summary>Calls a lifecycle method if the script has it; an exception is logged, as Unity does.</summary>
        private static object Call(MonoBehaviour b, int method, object arg = null)
        {
            MethodInfo m = MethodsOf(b.GetType())[method];
            if (m == null) return null;
            try
            {
                return m.Invoke(b, method == OnApplicationPause ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo[] MethodsOf(Type type)
        {
            if (Methods.TryGetValue(type, out MethodInfo[] found)) return found;
            found = new MethodInfo[MethodNames.Length];
            for (int i = 0; i < MethodNames.Length; i++)
            {
                Type[] args = i == OnApplicationPause ? new[] { typeof(bool) } : Type.EmptyTypes;
                for (Type t = type; found[i] == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found[i] = t.GetMethod(MethodNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                }
            }
            Methods[type] = found;
            return found;
        }
    }
}
