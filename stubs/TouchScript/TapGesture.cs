// Stand-in of the TouchScript plug-in: a tap is a mouse press and release on the object without a drag.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : Gesture
    {
        public event EventHandler<EventArgs> Tapped;

        /// <summary>Where the last tap was released.</summary>
        public Vector2 ScreenPosition { get; private set; }

        bool pressed;
        Vector3 pressPosition;

        void Update()
        {
            var pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                pressed = IsOnObject(pos);
                pressPosition = pos;
            }
            else if (pressed && (pos - pressPosition).magnitude > MoveThreshold)
            {
                pressed = false;
            }
            if (Input.GetMouseButtonUp(0) && pressed)
            {
                pressed = false;
                if (IsOnObject(pos))
                {
                    ScreenPosition = pos;
                    if (Tapped != null)
                        Tapped(this, EventArgs.Empty);
                }
            }
        }
    }
}
