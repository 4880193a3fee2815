// Stand-in for InControl's controls (a Unity input plug-in, not available here): one-axis
// controls (buttons, triggers, stick axes and stick directions) and two-axis sticks. A control
// keeps the value the host fed it; a value fed between frames takes effect on the next frame, and
// WasPressed holds on that frame only.
using System;
using UnityEngine;

namespace InControl
{
    public enum InputControlType
    {
        None,
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        RightStickUp,
        RightStickDown,
        RightStickLeft,
        RightStickRight,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        LeftTrigger,
        RightTrigger,
        RightBumper,
        Action1,
        Action2,
        Action3,
        Action4,
        Command,
        LeftStickX,
        LeftStickY,
        RightStickX,
        RightStickY
    }

    public class OneAxisInputControl
    {
        // A control made from other controls (a stick direction, AnyButton) reads its value
        // through this; the argument asks for the previous frame's value.
        private readonly Func<bool, float> _derived;
        private float _current;
        private float _previous;
        private float _pending;
        private bool _hasPending;
        private int _pendingFrame;
        private int _changeFrame = -1;

        internal OneAxisInputControl()
        {
        }

        internal OneAxisInputControl(Func<bool, float> derived)
        {
            _derived = derived;
        }

        public float Value
        {
            get { return Read(false); }
        }

        public float LastValue
        {
            get { return Read(true); }
        }

        public bool State
        {
            get { return Value != 0f; }
        }

        public bool LastState
        {
            get { return LastValue != 0f; }
        }

        public bool IsPressed
        {
            get { return State; }
        }

        public bool WasPressed
        {
            get { return State && !LastState; }
        }

        public bool WasReleased
        {
            get { return !State && LastState; }
        }

        internal float Read(bool previous)
        {
            if (_derived != null) return _derived(previous);
            ApplyPending();
            return previous && _changeFrame == Time.frameCount ? _previous : _current;
        }

        /// <summary>The value last fed, applied or not yet.</summary>
        internal float Fed
        {
            get
            {
                ApplyPending();
                return _hasPending ? _pending : _current;
            }
        }

        internal void Feed(float value)
        {
            ApplyPending();
            _pending = Mathf.Clamp(value, -1f, 1f);
            _pendingFrame = Time.frameCount + 1;
            _hasPending = true;
        }

        internal void Clear()
        {
            _current = _previous = _pending = 0f;
            _hasPending = false;
            _changeFrame = -1;
        }

        private void ApplyPending()
        {
            if (!_hasPending || Time.frameCount < _pendingFrame) return;
            _previous = _current;
            _current = _pending;
            _changeFrame = _pendingFrame;
            _hasPending = false;
        }
    }

    public class InputControl : OneAxisInputControl
    {
        internal InputControl(InputControlType target)
        {
            Target = target;
        }

        internal InputControl(InputControlType target, Func<bool, float> derived) : base(derived)
        {
            Target = target;
        }

        public InputControlType Target { get; private set; }
    }

    public class TwoAxisInputControl
    {
        internal TwoAxisInputControl(OneAxisInputControl x, OneAxisInputControl y)
        {
            X = x;
            Y = y;
        }

        public OneAxisInputControl X { get; private set; }

        public OneAxisInputControl Y { get; private set; }

        public Vector2 Vector
        {
            get { return new Vector2(X.Value, Y.Value); }
        }

        public bool State
        {
            get { return X.State || Y.State; }
        }

        public bool IsPressed
        {
            get { return State; }
        }

        /// <summary>Degrees clockwise from up, 0 to 360 (0 when the stick is centred).</summary>
        public float Angle
        {
            get
            {
                var v = Vector;
                if (v.x == 0f && v.y == 0f) return 0f;
                var angle = Mathf.Atan2(v.x, v.y) * Mathf.Rad2Deg;
                return angle < 0f ? angle + 360f : angle;
            }
        }
    }
}
