// Stand-in for Unity's engine (UnityEngine.Input, KeyCode): keys pressed through Engine.PressKey; no accelerometer.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        private static HashSet<KeyCode> _pending = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _down = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// This stub always reports zero acceleration, unlike Unity, which reports the device's
        /// accelerometer.
        /// </summary>
        public static Vector3 acceleration => new Vector3(0f, 0f, 0f);

        /// <summary>True during the one frame after Engine.PressKey(key).</summary>
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        internal static void Press(KeyCode key) => _pending.Add(key);

        internal static void BeginFrame()
        {
            HashSet<KeyCode> t = _down;
            _down = _pending;
            _pending = t;
        }

        internal static void EndFrame() => _down.Clear();

        internal static void Reset()
        {
            _pending.Clear();
            _down.Clear();
            multiTouchEnabled = true;
        }
    }
}
