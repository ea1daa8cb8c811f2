// Stand-in for the maker's framework (Hive: SceneScreen, SceneTransition, AnimationIn/OutTransition, SceneManager): scenes loaded and unloaded through transitions.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Hive
{
    public delegate void SceneLoadedHandler(Scene scene);

    /// <summary>The root behaviour of a scene that the SceneManager loads (a screen or a dialog).</summary>
    public class SceneScreen : MonoBehaviour
    {
        /// <summary>Called right after the scene loads, before Start, with the transition's data.</summary>
        public virtual void OnLoaded(object data)
        {
        }

        protected virtual void Start()
        {
        }

        /// <summary>The back key, when this is the top screen.</summary>
        public virtual void OnBackButtonPressed()
        {
        }
    }

    /// <summary>
    /// Brings a scene in (by name, with data) or out (a loaded scene). The manager calls Update every frame
    /// once the scene's root is set, until State is Ending.
    /// </summary>
    public class SceneTransition
    {
        public enum TransitionState
        {
            Waiting,
            Animating,
            Ending
        }

        protected SceneScreen _root;

        internal readonly string SceneName;
        internal readonly object Data;
        internal Scene Scene;
        private readonly SceneLoadedHandler _onCompleted;

        public SceneTransition(string sceneName, object data, SceneLoadedHandler onCompleted)
        {
            SceneName = sceneName;
            Data = data;
            _onCompleted = onCompleted;
        }

        public SceneTransition(Scene scene, SceneLoadedHandler onCompleted = null)
        {
            Scene = scene;
            SceneName = scene.name;
            _onCompleted = onCompleted;
        }

        public TransitionState State { get; protected set; }

        internal SceneScreen Root => _root;

        internal void Attach(Scene scene, SceneScreen root)
        {
            Scene = scene;
            _root = root;
        }

        internal void Complete()
        {
            if (_onCompleted != null)
                _onCompleted(Scene);
        }

        public virtual void Update()
        {
        }
    }

    /// <summary>Waits while the root's show/hide animation runs (the stand-in has no clips: a fixed number of frames), then ends.</summary>
    public abstract class AnimationTransition : SceneTransition
    {
        /// <summary>Length of the stand-in's show/hide animation, in frames.</summary>
        internal const int AnimationFrames = 12;

        private int _frames;

        protected AnimationTransition(string sceneName, object data, SceneLoadedHandler onCompleted)
            : base(sceneName, data, onCompleted)
        {
        }

        protected AnimationTransition(Scene scene)
            : base(scene)
        {
        }

        public override void Update()
        {
            if (++_frames > AnimationFrames)
                State = TransitionState.Ending;
        }
    }

    public class AnimationInTransition : AnimationTransition
    {
        /// <param name="animationName">Accepted for the callers, as are animator and waitAnimation: there are no clips to play.</param>
        public AnimationInTransition(string sceneName, object data, string animationName, SceneLoadedHandler onCompleted, Animator animator, bool waitAnimation)
            : base(sceneName, data, onCompleted)
        {
        }
    }

    public class AnimationOutTransition : AnimationTransition
    {
        public AnimationOutTransition(Scene scene)
            : base(scene)
        {
        }
    }

    /// <summary>
    /// Loads scenes additively through their transitions and sends the back key to the top screen
    /// (or the top dialog).
    /// </summary>
    public class SceneManager : MonoBehaviour
    {
        public enum TransitionType
        {
            Sequential,
            Parallel
        }

        private static SceneManager _instance;
        private readonly List<SceneScreen> _screens = new List<SceneScreen>();
        private int _running;

        public static SceneManager Instance => _instance != null ? _instance : (_instance = Game.InitSingleton<SceneManager>());

        public void LoadScene(SceneTransition inTransition)
        {
            StartCoroutine(Track(In(inTransition)));
        }

        public void UnloadScene(SceneTransition outTransition)
        {
            StartCoroutine(Track(Out(outTransition)));
        }

        /// <summary>Out, then in (the game's one Parallel switch swaps a scene for another of the same name, which never run together).</summary>
        public void SwitchScene(SceneTransition outTransition, SceneTransition inTransition, TransitionType type = TransitionType.Sequential)
        {
            StartCoroutine(Track(Sequence(outTransition, inTransition)));
        }

        private IEnumerator Sequence(SceneTransition outTransition, SceneTransition inTransition)
        {
            yield return Out(outTransition);
            yield return In(inTransition);
        }

        private IEnumerator Track(IEnumerator routine)
        {
            _running++;
            try
            {
                yield return routine;
            }
            finally
            {
                _running--;
            }
        }

        private IEnumerator In(SceneTransition transition)
        {
            var scene = Load(transition.SceneName);
            var root = RootOf<SceneScreen>(scene);
            if (root == null)
                yield break;
            transition.Attach(scene, root);
            _screens.Add(root);
            root.OnLoaded(transition.Data);
            yield return Animate(transition);
            if (transition.Root != null)
                transition.Complete();
        }

        private IEnumerator Out(SceneTransition transition)
        {
            var root = RootOf<SceneScreen>(transition.Scene);
            transition.Attach(transition.Scene, root);
            yield return Animate(transition);
            _screens.Remove(root);
            yield return Unload(transition.Scene);
            transition.Complete();
        }

        /// <summary>Runs the transition's Update once a frame until it ends or its scene is gone.</summary>
        internal static IEnumerator Animate(SceneTransition transition)
        {
            while (transition.State != SceneTransition.TransitionState.Ending)
            {
                yield return null;
                if (transition.Root == null)
                    yield break;
                transition.Update();
            }
        }

        /// <summary>Loads the scene on top of the others; an invalid Scene if it could not be loaded.</summary>
        internal static Scene Load(string name)
        {
            var count = UnitySceneManager.sceneCount;
            UnitySceneManager.LoadScene(name, LoadSceneMode.Additive);
            if (UnitySceneManager.sceneCount == count)
                return default;
            Debug.Log("Scene loaded: " + name);
            return UnitySceneManager.GetSceneAt(count);
        }

        internal static IEnumerator Unload(Scene scene)
        {
            var operation = UnitySceneManager.UnloadSceneAsync(scene);
            while (operation != null && !operation.isDone)
                yield return null;
            Debug.Log("Scene unloaded: " + scene.name);
        }

        internal static T RootOf<T>(Scene scene) where T : Component
        {
            foreach (var go in scene.GetRootGameObjects())
            {
                var root = go.GetComponent<T>();
                if (root != null)
                    return root;
            }
            return null;
        }

        private void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape) || !Game.Instance.ActiveTouch || _running > 0)
                return;
            if (DialogManager.HasDialogs)
            {
                DialogManager.Instance.OnBackButtonPressed();
                return;
            }
            _screens.RemoveAll(s => s == null);
            if (_screens.Count > 0)
                _screens[_screens.Count - 1].OnBackButtonPressed();
        }
    }
}
