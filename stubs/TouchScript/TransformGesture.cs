// Stand-in for TouchScript (TouchScript.Gestures.TransformGesture and Base.TransformGestureBase): the host's `swipe` calls Pan().
using UnityEngine;

namespace TouchScript.Gestures.Base
{
    public abstract class TransformGestureBase : Gesture
    {
        public enum TransformType
        {
            Translation = 1
        }

        public TransformType Type { get; set; } = TransformType.Translation;
    }
}

namespace TouchScript.Gestures
{
    public class TransformGesture : Base.TransformGestureBase
    {
        /// <summary>The movement since the last change, in the object's local units.</summary>
        public Vector3 LocalDeltaPosition { get; private set; }

        /// <summary>The touch point; the stand-in takes the screen as world units, starting at the object's position.</summary>
        public Vector2 ScreenPosition { get; private set; }

        /// <summary>Frames a drag takes; it moves by an equal step in each.</summary>
        private const int Steps = 5;

        /// <summary>
        /// Stand-in entry: one drag of localDelta, Began, then a Changed for each of its steps, one frame apart, then
        /// Ended (raising StateChanged each time), cut short if a handler calls Cancel(); ignored while touch is off.
        /// </summary>
        public void Pan(Vector3 localDelta, int steps = Steps)
        {
            if (!Game.Instance.ActiveTouch)
                return;
            LocalDeltaPosition = Vector3.zero;
            ScreenPosition = transform.position;
            SetState(GestureState.Began);
            for (int i = 0; i < steps; i++)
            {
                if (State != GestureState.Began && State != GestureState.Changed)
                    return;
                Engine.Step();
                LocalDeltaPosition = localDelta * (1f / steps);
                ScreenPosition += (Vector2)LocalDeltaPosition;
                SetState(GestureState.Changed);
            }
            if (State != GestureState.Changed)
                return;
            LocalDeltaPosition = Vector3.zero;
            SetState(GestureState.Ended);
        }
    }
}
