// Stand-in for TouchScript (TouchScript.Gestures.TapGesture): the host's `tap` calls Tap().
using System;

namespace TouchScript.Gestures
{
    public class TapGesture : Gesture
    {
        public event EventHandler Tapped;

        /// <summary>Stand-in entry: a tap on the object; ignored while touch is off.</summary>
        public void Tap()
        {
            if (!Game.Instance.ActiveTouch)
                return;
            if (Tapped != null)
                Tapped(this, EventArgs.Empty);
        }
    }
}
