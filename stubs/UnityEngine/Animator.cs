// Stand-in for Unity's engine (UnityEngine.Animator): states and parameters are kept; nothing is animated
// except the animation events, which the description lists (Unity keeps them in the clips).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Calls Function on the Animator's object Time seconds after State starts playing.</summary>
    [Serializable]
    public class AnimatorEvent
    {
        public string State;
        public float Time;
        public string Function;
    }

    public class Animator : Behaviour
    {
        public AnimatorEvent[] Events = new AnimatorEvent[0];

        /// <summary>The state the base layer plays by itself from the first frame, as Unity's default state (none: only what code plays).</summary>
        public string DefaultState;

        /// <summary>The default state's length in seconds; it starts over at its end.</summary>
        public float DefaultLength;

        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<int, string> _states = new Dictionary<int, string>();
        private readonly Dictionary<int, float> _times = new Dictionary<int, float>();

        /// <summary>Starts the state at its beginning on the layer (-1 = the base layer).</summary>
        public void Play(string stateName, int layer = -1)
        {
            layer = Math.Max(layer, 0);
            _states[layer] = stateName;
            _times[layer] = 0f;
        }

        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => _floats[name] = value;

        internal override void EngineTick()
        {
            float dt = UnityEngine.Time.deltaTime;
            if (dt <= 0f) return;
            if (!string.IsNullOrEmpty(DefaultState) && !_states.ContainsKey(0)) Play(DefaultState);
            foreach (int layer in new List<int>(_states.Keys))
            {
                string state = _states[layer];
                float prev = _times[layer], now = prev + dt;
                _times[layer] = now;
                foreach (AnimatorEvent e in Events)
                {
                    if (e.State == state && (e.Time > prev || prev == 0f) && e.Time <= now)
                        ScriptMessage.Send(gameObject, e.Function);
                }
                if (state == DefaultState && now >= DefaultLength) _times[layer] = 0f;
            }
        }
    }

    /// <summary>Unity's script messages: calls a method by name on every MonoBehaviour of an object.</summary>
    internal static class ScriptMessage
    {
        public static void Send(GameObject target, string method, params object[] args)
        {
            foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
            {
                for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    if (m != null && m.GetParameters().Length == args.Length)
                    {
                        try
                        {
                            m.Invoke(script, args);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException);
                        }
                        break;
                    }
                }
            }
        }
    }
}
