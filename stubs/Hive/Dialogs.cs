// Stand-in for the maker's framework (Hive: Dialog, DialogIntention, DialogManager, DialogButtons): dialogs as scenes loaded on top.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Hive
{
    public delegate void DialogHandler(Dialog dialog, string result);

    public static class DialogButtons
    {
        public const string POSITIVE = "POSITIVE";
        public const string NEGATIVE = "NEGATIVE";
    }

    /// <summary>The root of a dialog scene; Close(result) hides and unloads it and reports the result.</summary>
    public class Dialog : SceneScreen
    {
        internal DialogIntention Intention;
        internal bool Shown;
        internal bool Closing;

        /// <summary>Called once the dialog has appeared, and again when a dialog over it closes.</summary>
        public virtual void OnShown()
        {
        }

        public virtual void Close(string result)
        {
            if (Closing)
                return;
            Closing = true;
            DialogManager.Instance.Close(this, result);
        }

        /// <summary>Closes with the intention's CanceledAction.</summary>
        public void Close()
        {
            Close(Intention.CanceledAction);
        }

        public override void OnBackButtonPressed()
        {
            Close();
        }
    }

    /// <summary>What to open and what to do with it: the dialog's scene name, its data and the callbacks.</summary>
    public abstract class DialogIntention
    {
        internal string Name;

        /// <summary>Passed to the dialog's OnLoaded.</summary>
        public object DialogParameters { get; set; }
        public DialogHandler DialogHandler { get; set; }
        /// <summary>The result of Close() and of the back key.</summary>
        public string CanceledAction { get; set; }
        /// <summary>Resources path of the sound played when the dialog opens (default: Game.DefaultDialogOpenSfxs).</summary>
        public string LoadedAudioClipName { get; set; }
        /// <summary>Called with the dialog's scene the frame after it loads (its Start has run).</summary>
        public SceneLoadedHandler LoadedHandler { get; set; }

        internal abstract SceneTransition CreateIn();
        internal abstract SceneTransition CreateOut(Scene scene);
    }

    public class DialogIntention<TIn, TOut> : DialogIntention
        where TIn : AnimationInTransition
        where TOut : AnimationOutTransition
    {
        /// <param name="unloadedHandler">Accepted for the callers, as is closedSound: they pass none.</param>
        public DialogIntention(string name, object data = null, DialogHandler handler = null, string canceledAction = null,
            SceneLoadedHandler loadedHandler = null, SceneLoadedHandler unloadedHandler = null, string sound = null, string closedSound = null)
        {
            Name = name;
            DialogParameters = data;
            DialogHandler = handler;
            CanceledAction = canceledAction;
            LoadedHandler = loadedHandler;
            LoadedAudioClipName = sound;
        }

        internal override SceneTransition CreateIn()
        {
            return (SceneTransition)Activator.CreateInstance(typeof(TIn), Name, DialogParameters, "AnimationIn", null, null, true);
        }

        internal override SceneTransition CreateOut(Scene scene)
        {
            return (SceneTransition)Activator.CreateInstance(typeof(TOut), scene);
        }
    }

    /// <summary>Opens dialogs over each other, or one after another (QueueDialog).</summary>
    public class DialogManager : MonoBehaviour
    {
        public const string POSITIVE = DialogButtons.POSITIVE;

        private static DialogManager _instance;
        private readonly List<Dialog> _dialogs = new List<Dialog>();
        private readonly Queue<DialogIntention> _queue = new Queue<DialogIntention>();

        public static DialogManager Instance => _instance != null ? _instance : (_instance = Game.InitSingleton<DialogManager>());

        internal static bool HasDialogs => _instance != null && _instance.Top != null;

        /// <summary>Stand-in entry for the host: the topmost open dialog, which covers all under it; null when none is open.</summary>
        public static Dialog TopDialog => _instance != null ? _instance.Top : null;

        private Dialog Top
        {
            get
            {
                _dialogs.RemoveAll(d => d == null);
                return _dialogs.Count > 0 ? _dialogs[_dialogs.Count - 1] : null;
            }
        }

        public void OpenDialog(DialogIntention intention)
        {
            StartCoroutine(Open(intention));
        }

        /// <summary>Opens the dialog once no dialog is open.</summary>
        public void QueueDialog(DialogIntention intention)
        {
            if (Top == null && _queue.Count == 0)
                OpenDialog(intention);
            else
                _queue.Enqueue(intention);
        }

        internal void OnBackButtonPressed()
        {
            var top = Top;
            if (top.Shown && !top.Closing)
                top.OnBackButtonPressed();
        }

        internal void Close(Dialog dialog, string result)
        {
            StartCoroutine(CloseRoutine(dialog, result));
        }

        private IEnumerator Open(DialogIntention intention)
        {
            var transition = intention.CreateIn();
            var scene = SceneManager.Load(intention.Name);
            var dialog = SceneManager.RootOf<Dialog>(scene);
            if (dialog == null)
                yield break;
            dialog.Intention = intention;
            _dialogs.Add(dialog);
            var position = dialog.transform.position;
            dialog.transform.position = new Vector3(position.x, position.y, position.z + Game.DialogsDepthShift * _dialogs.Count);
            transition.Attach(scene, dialog);
            Game.Instance.ActiveTouch = false;
            Debug.Log("Dialog opened: " + intention.Name);

            dialog.OnLoaded(intention.DialogParameters);
            if (!string.IsNullOrEmpty(intention.LoadedAudioClipName))
                SoundManager.Instance.PlaySfx(intention.LoadedAudioClipName);
            else
                SoundManager.Instance.PlaySfx(Game.Pick(Game.DefaultDialogOpenSfxs));
            yield return null;
            if (dialog != null && intention.LoadedHandler != null)
                intention.LoadedHandler(scene);

            yield return SceneManager.Animate(transition);
            if (dialog == null || dialog.Closing)
                yield break;
            Game.Instance.ActiveTouch = true;
            dialog.Shown = true;
            dialog.OnShown();
        }

        private IEnumerator CloseRoutine(Dialog dialog, string result)
        {
            var intention = dialog.Intention;
            var scene = dialog.gameObject.scene;
            Game.Instance.ActiveTouch = false;
            SoundManager.Instance.PlaySfx(Game.Pick(Game.DefaultDialogCloseSfxs));

            var transition = intention.CreateOut(scene);
            transition.Attach(scene, dialog);
            yield return SceneManager.Animate(transition);
            _dialogs.Remove(dialog);
            yield return SceneManager.Unload(scene);
            Game.Instance.ActiveTouch = true;
            Debug.Log("Dialog closed: " + scene.name + " (" + (result ?? "no result") + ")");

            var under = Top;
            if (under != null && under.Shown && !under.Closing)
                under.OnShown();
            if (intention.DialogHandler != null)
                intention.DialogHandler(dialog, result);
            if (Top == null && _queue.Count > 0)
                OpenDialog(_queue.Dequeue());
        }
    }
}
