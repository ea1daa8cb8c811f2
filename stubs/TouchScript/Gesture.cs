// Stand-in for TouchScript (TouchScript.Gestures.Gesture): a gesture's state and its change event; the host drives it.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class GestureStateChangeEventArgs : EventArgs
    {
    }

    public abstract class Gesture : MonoBehaviour
    {
        public enum GestureState
        {
            Possible,
            Began,
            Changed,
            Ended,
            Cancelled,
            Failed
        }

        public GestureState State { get; private set; }

        public event EventHandler<GestureStateChangeEventArgs> StateChanged;

        /// <summary>Stops a gesture under way; it turns Cancelled.</summary>
        public void Cancel()
        {
            if (State == GestureState.Began || State == GestureState.Changed)
                SetState(GestureState.Cancelled);
        }

        protected void SetState(GestureState state)
        {
            State = state;
            if (StateChanged != null)
                StateChanged(this, new GestureStateChangeEventArgs());
        }
    }
}
