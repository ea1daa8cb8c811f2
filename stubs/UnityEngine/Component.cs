// Stand-in for Unity's engine (UnityEngine.Component, Behaviour, MonoBehaviour): components and scripts with their coroutines.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>Stand-in hook: called once a frame, after LateUpdate, while the object is active (engine-side components).</summary>
        internal virtual void EngineTick()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        /// <summary>Scripts get OnEnable/OnDisable on a change, and Update only while enabled.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.Refresh(this);
            }
        }
    }

    /// <summary>A script: Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause are found by name (any access).</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool _awake;
        internal bool _started;
        /// <summary>OnEnable was the last of OnEnable/OnDisable sent: the script is running.</summary>
        internal bool _onEnabled;

        /// <summary>Runs the routine to its first yield now; null (with an error) if the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.Coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.Owner, this)) routine.Done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.Coroutines)
            {
                if (ReferenceEquals(co.Owner, this)) co.Done = true;
            }
        }
    }
}
