// Stand-in for TouchScript: the press, release and transform gestures the game listens to, fired by the host's input.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>Base of the gestures: the touch's screen position and the cancel event.</summary>
    public abstract class Gesture : MonoBehaviour
    {
        public Vector2 ScreenPosition { get; protected set; }
        public event EventHandler<EventArgs> Cancelled;

        protected void Raise(EventHandler<EventArgs> handler, Vector2 screenPosition)
        {
            ScreenPosition = screenPosition;
            handler?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A finger down on the object.</summary>
    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;
        public void Fire(Vector2 screenPosition) => Raise(Pressed, screenPosition);
    }

    /// <summary>A finger up from the object.</summary>
    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;
        public void Fire(Vector2 screenPosition) => Raise(Released, screenPosition);
    }

    /// <summary>A drag over the object: started, moved, completed.</summary>
    public class TransformGesture : Gesture
    {
        public event EventHandler<EventArgs> TransformStarted, Transformed, TransformCompleted;
        public void Begin(Vector2 screenPosition) => Raise(TransformStarted, screenPosition);
        public void Move(Vector2 screenPosition) => Raise(Transformed, screenPosition);
        public void End(Vector2 screenPosition) => Raise(TransformCompleted, screenPosition);
    }
}
