// Stand-in for the maker's framework (Hive: Game, AppDelegateBase, HiveFoundation): app start, pause and the shared singletons.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The app's shared state: singletons, the touch switch, the camera and the default UI sounds.
/// </summary>
public class Game : MonoBehaviour
{
    private static Game _instance;
    private Camera _worldCamera;

    public static List<AudioClip> DefaultButtonSfxs = new List<AudioClip>();
    public static List<AudioClip> DefaultDialogOpenSfxs = new List<AudioClip>();
    public static List<AudioClip> DefaultDialogCloseSfxs = new List<AudioClip>();

    /// <summary>Z offset of each dialog opened over the previous one (negative = nearer the camera).</summary>
    public static float DialogsDepthShift;

    public static Game Instance => _instance != null ? _instance : (_instance = InitSingleton<Game>());

    /// <summary>While false, buttons and gestures ignore input.</summary>
    public bool ActiveTouch { get; set; } = true;

    public Camera WorldCamera
    {
        get
        {
            if (_worldCamera == null)
                _worldCamera = FindObjectOfType<Camera>();
            return _worldCamera;
        }
    }

    /// <summary>The T of the loaded scenes, else a new one on its own object that survives scene changes.</summary>
    public static T InitSingleton<T>() where T : Component
    {
        var existing = FindObjectOfType<T>();
        if (existing != null)
            return existing;
        var go = new GameObject(typeof(T).Name);
        DontDestroyOnLoad(go);
        return go.AddComponent<T>();
    }

    /// <summary>A random clip of the list, or null for an empty list.</summary>
    internal static AudioClip Pick(List<AudioClip> clips)
    {
        return clips.Count == 0 ? null : clips[System.Random.Shared.Next(clips.Count)];
    }
}

namespace Hive
{
    /// <summary>The app's entry point: OnLaunch when the boot scene starts, OnPause/OnResume on application pause.</summary>
    public abstract class AppDelegateBase : MonoBehaviour
    {
        protected virtual void OnLaunch()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnResume()
        {
        }

        private void Start()
        {
            OnLaunch();
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
                OnPause();
            else
                OnResume();
        }
    }
}

namespace Hive.Application
{
    /// <summary>A behaviour that lives as long as the app, for code without one of its own (coroutines).</summary>
    public class HiveFoundation : MonoBehaviour
    {
        private static HiveFoundation _instance;

        public static HiveFoundation Instance => _instance != null ? _instance : (_instance = Game.InitSingleton<HiveFoundation>());
    }
}
