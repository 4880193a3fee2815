// Stand-in for InControl's InputManager and InputDevice (a Unity input plug-in, not available
// here): the active device is a pad that is not attached, so every control is released with value
// 0, unless the host feeds it values with SetControl.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Keeps one device for the whole run, and its fed controls are cleared whenever
    /// PlayerLoop.Resetting fires. The device builds raw controls for the stick axes and the
    /// buttons. It derives each stick direction as the positive part of its axis times a sign, so
    /// LeftStickX -0.5 gives LeftStickLeft 0.5 and LeftStickRight 0. AnyButton reads the largest
    /// value among the fed controls that are not stick axes, triggers included.
    /// </summary>
    public static class InputManager
    {
        private static readonly InputDevice _activeDevice = new InputDevice();

        static InputManager()
        {
            PlayerLoop.Resetting += _activeDevice.Clear;
        }

        public static InputDevice ActiveDevice
        {
            get { return _activeDevice; }
        }
    }

    public class InputDevice
    {
        private readonly Dictionary<InputControlType, InputControl> _controls = new Dictionary<InputControlType, InputControl>();
        private readonly List<InputControl> _fed = new List<InputControl>();

        internal InputDevice()
        {
            LeftStickX = Fed(InputControlType.LeftStickX);
            LeftStickY = Fed(InputControlType.LeftStickY);
            RightStickX = Fed(InputControlType.RightStickX);
            RightStickY = Fed(InputControlType.RightStickY);
            DPadLeft = Fed(InputControlType.DPadLeft);
            DPadRight = Fed(InputControlType.DPadRight);
            Fed(InputControlType.DPadUp);
            Fed(InputControlType.DPadDown);
            LeftTrigger = Fed(InputControlType.LeftTrigger);
            RightTrigger = Fed(InputControlType.RightTrigger);
            RightBumper = Fed(InputControlType.RightBumper);
            Action1 = Fed(InputControlType.Action1);
            Action2 = Fed(InputControlType.Action2);
            Action3 = Fed(InputControlType.Action3);
            Action4 = Fed(InputControlType.Action4);
            Command = Fed(InputControlType.Command);

            LeftStickLeft = Direction(InputControlType.LeftStickLeft, LeftStickX, -1f);
            LeftStickRight = Direction(InputControlType.LeftStickRight, LeftStickX, 1f);
            Direction(InputControlType.LeftStickUp, LeftStickY, 1f);
            Direction(InputControlType.LeftStickDown, LeftStickY, -1f);
            RightStickLeft = Direction(InputControlType.RightStickLeft, RightStickX, -1f);
            RightStickRight = Direction(InputControlType.RightStickRight, RightStickX, 1f);
            Direction(InputControlType.RightStickUp, RightStickY, 1f);
            Direction(InputControlType.RightStickDown, RightStickY, -1f);
            LeftStick = new TwoAxisInputControl(LeftStickX, LeftStickY);
            RightStick = new TwoAxisInputControl(RightStickX, RightStickY);

            var buttons = _fed.Where(c => !IsStickAxis(c.Target)).ToArray();
            AnyButton = new InputControl(InputControlType.None, previous => buttons.Max(b => b.Read(previous)));
        }

        public InputControl Action1 { get; private set; }
        public InputControl Action2 { get; private set; }
        public InputControl Action3 { get; private set; }
        public InputControl Action4 { get; private set; }
        public InputControl Command { get; private set; }
        public InputControl AnyButton { get; private set; }
        public InputControl LeftTrigger { get; private set; }
        public InputControl RightTrigger { get; private set; }
        public InputControl RightBumper { get; private set; }
        public InputControl DPadLeft { get; private set; }
        public InputControl DPadRight { get; private set; }
        public TwoAxisInputControl LeftStick { get; private set; }
        public InputControl LeftStickX { get; private set; }
        public InputControl LeftStickY { get; private set; }
        public InputControl LeftStickLeft { get; private set; }
        public InputControl LeftStickRight { get; private set; }
        public TwoAxisInputControl RightStick { get; private set; }
        public InputControl RightStickX { get; private set; }
        public InputControl RightStickY { get; private set; }
        public InputControl RightStickLeft { get; private set; }
        public InputControl RightStickRight { get; private set; }

        public InputControl GetControl(InputControlType controlType)
        {
            // A type with no control gives null in this stub, unlike InControl, which returns
            // InputControl.Null.
            return _controls.TryGetValue(controlType, out var control) ? control : null;
        }

        /// <summary>No pad is attached, so there is no motor to stop.</summary>
        public void StopVibration()
        {
        }

        /// <summary>No pad is attached, so there is no motor to run.</summary>
        public void Vibrate(float intensity)
        {
        }

        /// <summary>Host side: sets a control's value (buttons and triggers 0..1, stick axes
        /// -1..1, Y up); it takes effect on the next frame. A stick direction sets its stick's
        /// axis (LeftStickLeft 1 is LeftStickX -1; 0 centres that side).</summary>
        public void SetControl(InputControlType controlType, float value)
        {
            switch (controlType)
            {
                case InputControlType.LeftStickLeft: FeedSide(LeftStickX, value, -1f); break;
                case InputControlType.LeftStickRight: FeedSide(LeftStickX, value, 1f); break;
                case InputControlType.LeftStickUp: FeedSide(LeftStickY, value, 1f); break;
                case InputControlType.LeftStickDown: FeedSide(LeftStickY, value, -1f); break;
                case InputControlType.RightStickLeft: FeedSide(RightStickX, value, -1f); break;
                case InputControlType.RightStickRight: FeedSide(RightStickX, value, 1f); break;
                case InputControlType.RightStickUp: FeedSide(RightStickY, value, 1f); break;
                case InputControlType.RightStickDown: FeedSide(RightStickY, value, -1f); break;
                case InputControlType.None: throw new ArgumentException("No control to set", nameof(controlType));
                default:
                    var control = _controls[controlType];
                    control.Feed(IsStickAxis(controlType) ? value : Mathf.Clamp01(value));
                    break;
            }
        }

        internal void Clear()
        {
            foreach (var control in _fed) control.Clear();
        }

        private InputControl Fed(InputControlType type)
        {
            var control = new InputControl(type);
            _controls[type] = control;
            _fed.Add(control);
            return control;
        }

        private InputControl Direction(InputControlType type, InputControl axis, float sign)
        {
            var control = new InputControl(type, previous => Math.Max(0f, axis.Read(previous) * sign));
            _controls[type] = control;
            return control;
        }

        /// <summary>Pushes an axis to one side (sign -1 or 1) by the value, or centres it when the
        /// value is 0 and the axis is on that side.</summary>
        private static void FeedSide(InputControl axis, float value, float sign)
        {
            if (value > 0f) axis.Feed(Mathf.Clamp01(value) * sign);
            else if (axis.Fed * sign > 0f) axis.Feed(0f);
        }

        private static bool IsStickAxis(InputControlType type)
        {
            return type == InputControlType.LeftStickX || type == InputControlType.LeftStickY
                || type == InputControlType.RightStickX || type == InputControlType.RightStickY;
        }
    }
}
