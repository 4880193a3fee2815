/*
 * Turns Unity keyboard and mouse input and the active InControl device into game-level queries
 * such as movement, attack, interact and pause. The nested PlayerControl answers movement and
 * combat questions, and keeps per-frame state that filters analog stick readings. Update must run
 * once per frame. It advances that filter state, stops pad vibration when no Vibrate call renewed
 * it, switches between mouse and controller mode (raising OnMouseInputToggle), and raises
 * OnPausePressed. Queries built on GetKeyDown or WasPressed are true only on the frame of the
 * press; those built on GetKey or IsPressed stay true while held.
 */
using System;
using UnityEngine;
using InControl;

public class CustomInputManager : MonoBehaviour {

    public class PlayerControl
    {
        /// <summary>
        /// Set while right is held, and kept for a few frames after release; while set, held
        /// analog-left readings are ignored.
        /// </summary>
        private bool _dropLeft;
        private bool _dropRight;
        /// <summary>
        /// Counts frames since right was released; _dropLeft is cleared once this reaches 3.
        /// </summary>
        private int _lockRightFrames;
        private int _lockLeftFrames;
        
        public bool MoveLeft(bool onlyOnDown = false)
        {
            var inputControllType = InputControlType.LeftStickLeft;
            // Keyboard keys return before the drop check, so only the stick reading is ever
            // filtered.
            if (onlyOnDown && AnyKeyDown(KeyCode.A, KeyCode.LeftArrow)) return true;
            if (!onlyOnDown && AnyKey(KeyCode.A, KeyCode.LeftArrow)) return true;

            var button = InputManager.ActiveDevice.GetControl(inputControllType);
            var stickY = InputManager.ActiveDevice.LeftStickY;
            // In held mode the stick counts as left only when vertical tilt is smaller than the
            // left value; e.g. LeftStickY 0.6 with left 0.5 is treated as up or down, not left.
            var didMove = onlyOnDown
                ? button.WasPressed
                : button.IsPressed && Mathf.Abs(stickY.Value) < button.Value;
            // Suppresses held-left during and just after a held-right; the press-only mode is
            // never filtered.
            if (!onlyOnDown && _dropLeft && didMove) return false;

            return didMove;
        }
        public bool MoveRight(bool onlyOnDown = false)
        {
        	var inputControllType = InputControlType.LeftStickRight;
            // Mirrors MoveLeft: keyboard first, then the stick, dominant over vertical tilt,
            // filtered by _dropRight.
            if (onlyOnDown && AnyKeyDown(KeyCode.D, KeyCode.RightArrow)) return true;
            if (!onlyOnDown && AnyKey(KeyCode.D, KeyCode.RightArrow)) return true;

            var button = InputManager.ActiveDevice.GetControl(inputControllType);
            var stickY = InputManager.ActiveDevice.LeftStickY;
            var didMove = onlyOnDown
                ? button.WasPressed
                : button.IsPressed && Mathf.Abs(stickY.Value) < button.Value;
            if (!onlyOnDown && _dropRight && didMove) return false;

            return didMove;
        }
        public bool MoveUp(bool onlyOnDown = false)
        {
            InputControlType controlType = InputControlType.LeftStickUp;

            if (onlyOnDown && AnyKeyDown(KeyCode.W, KeyCode.UpArrow)) return true;
            if (!onlyOnDown && AnyKey(KeyCode.W, KeyCode.UpArrow)) return true;

            var control = InputManager.ActiveDevice.GetControl(controlType);

            if (onlyOnDown && control.WasPressed) return true;
            // Held up needs stick value above 0.4, unlike left and right, which compare against
            // vertical tilt.
            if (!onlyOnDown && control.IsPressed && control.Value > 0.4f) return true;
            return false;
        }
        public bool MoveDown(bool onlyOnDown = false)
        {
            InputControlType controlType = InputControlType.LeftStickDown;

            if (onlyOnDown && AnyKeyDown(KeyCode.S, KeyCode.DownArrow)) return true;
            if (!onlyOnDown && AnyKey(KeyCode.S, KeyCode.DownArrow)) return true;

            var control = InputManager.ActiveDevice.GetControl(controlType);

            if (onlyOnDown && control.WasPressed) return true;
            if (!onlyOnDown && control.IsPressed && control.Value > 0.4f) return true;
            return false;
        }
        /// <summary>
        /// Uses press-only checks, so it is true only on the frame a direction is first pressed.
        /// </summary>
        public bool AnyMoveButtonPressed => MoveLeft(true) || MoveRight(true) || MoveUp(true) || MoveDown(true);

        public bool SwitchWeapon => Input.GetKeyDown(KeyCode.Tab) || InputManager.ActiveDevice.RightBumper.WasPressed;
        /// <summary>
        /// The KeyCode.None slots are skipped by AnyKeyDown, so only the left mouse button counts
        /// on the keyboard side.
        /// </summary>
        public bool Attack => AnyKeyDown(KeyCode.Mouse0, KeyCode.None, KeyCode.None) ||
               InputManager.ActiveDevice.LeftTrigger.WasPressed ||
               InputManager.ActiveDevice.RightTrigger.WasPressed;
        public bool AttackHold => AnyKey(KeyCode.Mouse0, KeyCode.None, KeyCode.None) ||
               InputManager.ActiveDevice.LeftTrigger.IsPressed ||
               InputManager.ActiveDevice.RightTrigger.IsPressed;
        public bool Melee => AnyKeyDown(KeyCode.Mouse1, KeyCode.None, KeyCode.None) ||
                  InputManager.ActiveDevice.Action2.WasPressed;
        public bool MeleeHold => AnyKey(KeyCode.Mouse1, KeyCode.None, KeyCode.None) ||
                  InputManager.ActiveDevice.Action2.IsPressed;
        public bool Reload => AnyKeyDown(KeyCode.R, KeyCode.None, KeyCode.None) ||
                 InputManager.ActiveDevice.Action3.WasPressed;

        /// <summary>
        /// Tab also triggers SwitchWeapon, so both read true on the same frame.
        /// </summary>
        public bool Drop => GameManager.Input.Cancel ||
                   Input.GetKeyDown(KeyCode.Tab);

        public bool UseMedkit => AnyKeyDown(KeyCode.Q, KeyCode.None, KeyCode.None) ||
                                 InputManager.ActiveDevice.Action4.WasPressed;

        /// <summary>
        /// Must run once per frame before movement is read. It calls MoveLeft and MoveRight in held
        /// mode, which themselves consult the flags from the previous frame.
        /// </summary>
        public void UpdatePlayerMoveInput()
        {
            // While left is held, _dropRight stays set. After release, _lockRightFrames goes 1, 2,
            // 3 over three frames, and on the fourth non-left frame both are reset.
            if (MoveLeft())
                _dropRight = true;
            else
            {
                // manage next frame down key after button up
                if (_dropRight && _lockRightFrames < 3)
                    _lockRightFrames++;
                else
                {
                    _dropRight = false;
                    _lockRightFrames = 0;
                }
            }

            if (MoveRight())
                _dropLeft = true;
            else
            {
                // manage next frame down key after button up
                if(_dropLeft && _lockLeftFrames < 3)
                    _lockLeftFrames++;
                else
                {
                    _dropLeft = false;
                    _lockLeftFrames = 0;
                }
            }
        }
    }

    private PlayerControl _playerControl;

    public PlayerControl Player
    {
        // Created on first access, so the filter state lives as long as this component.
        get { return _playerControl ?? (_playerControl = new PlayerControl()); }
    }

    #region Key pressed methods
    /// <summary>
    /// True only on the frame the top-row or keypad digit goes down; any num outside 0 to 9 returns
    /// false.
    /// </summary>
    public bool IsNum(int num)
    {
        switch (num)
        {
            case 0:
                if (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Keypad0))
                    return true;
                break;
            case 1:
                if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
                    return true;
                break;
            case 2:
                if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
                    return true;
                break;
            case 3:
                if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
                    return true;
                break;
            case 4:
                if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
                    return true;
                break;
            case 5:
                if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
                    return true;
                break;
            case 6:
                if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
                    return true;
                break;
            case 7:
                if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
                    return true;
                break;
            case 8:
                if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
                    return true;
                break;
            case 9:
                if (Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9))
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// Raised from CheckOnPause with true for a pause key and false for a cancel press.
    /// </summary>
    public event Action<bool> OnPausePressed;

    public bool Interact
    {
        get {
            if (AnyKeyDown(KeyCode.F, KeyCode.E)) return true;
            if (InputManager.ActiveDevice.Action1.WasPressed) return true;

            return false;
        }
    }

    /// <summary>
    /// Movement and attack can close the modal only when their flags allow it. With a controller,
    /// Interact also closes it only when attackWillCloseModal is set, otherwise only Cancel does.
    /// With mouse and keyboard, Interact or Cancel always do.
    /// </summary>
    public bool CloseModal(bool movementWillCloseModal = false, bool attackWillCloseModal = false) {
        if (movementWillCloseModal && Player.AnyMoveButtonPressed) return true;
        if (attackWillCloseModal) {
            if (Player.Attack) return true;
            if (Player.Melee) return true;
        }
        if (UseContriller) {
            return attackWillCloseModal ? Interact || Cancel : Cancel;
        }
        else {
            return Interact || Cancel;
        }
    }

    public System.Action<bool> OnMouseInputToggle;
    /// <summary>
    /// True if using Mouse and Keyboard, False if using Controller
    /// </summary>
    public bool UseMouse { get { return _useMouseControl; } }
    /// <summary>
    /// False if using Mouse and Keyboard, True if using Controller
    /// </summary>
    public bool UseContriller { get { return !_useMouseControl; } }

    /// <summary>
    /// Read from the right stick, which is the aiming stick for controller play.
    /// </summary>
    public float ControllerAngle { get { return InputManager.ActiveDevice.RightStick.Angle; } }
    public bool ControllerMoving { get { return InputManager.ActiveDevice.RightStick.State; } }

    public Vector2 ControllerVector { get { return InputManager.ActiveDevice.RightStick.Vector; } }

    /// <summary>
    /// Ignored with mouse and keyboard. Any non-zero force vibrates the pad at that strength and
    /// raises a flag. Update must keep seeing the flag, otherwise vibration is stopped.
    /// </summary>
    public void Vibrate(float force)
    {
        if (UseMouse) return;
        if (Mathf.Approximately(force, 0))
        {
            _vibrate = false;
            return;
        }
        _vibrate = true;
        InputManager.ActiveDevice.Vibrate(force);
    }

    /// <summary>
    /// Raised by each non-zero Vibrate call and cleared by the next Update; a frame without a
    /// renewing call stops vibration.
    /// </summary>
    private bool _vibrate;

    #endregion Key pressed methods

    /// <summary>
    /// Remembers the last aim. When the right stick is moving but its horizontal tilt is under 0.2,
    /// the previous x is kept, so a near-vertical aim keeps its facing. Starts as Vector2.right.
    /// </summary>
    public Vector2 ControllerLookVector
    {
        get
        {
            if (ControllerMoving)
            {
                var x = Mathf.Abs(ControllerVector.x) < 0.2f ? _latestLookVector.x : ControllerVector.x;
                _latestLookVector = ControllerVector.SetX(x);
            }
            return _latestLookVector;
        }
    }

    Vector2 _mouseDelta;
    Vector2 _previousMousePosition;
    Vector2 _latestLookVector = Vector2.right;
    bool _useMouseControl = true;

    /// <summary>
    /// Announces mouse mode at startup to listeners subscribed by then, matching the initial value
    /// of _useMouseControl.
    /// </summary>
    void Start()
    {
        if (OnMouseInputToggle != null) OnMouseInputToggle(true);
    }

    void UpdateMouseControl()
    {
        var mousePosition = Input.mousePosition;
        // Delta since the previous frame, in screen pixels; MouseMovement compares it against 0.2.
        _mouseDelta = mousePosition.ToVector2() - _previousMousePosition;
        _previousMousePosition = mousePosition;

        // Any stick or button activity switches to controller mode at once. Switching back needs
        // mouse movement on a frame with no pad input at all.
        var anyPadInput = InputManager.ActiveDevice.LeftStick.State ||
                     InputManager.ActiveDevice.RightStick.State ||
                     InputManager.ActiveDevice.AnyButton.State;
        if (_useMouseControl && anyPadInput)
        {
            if (OnMouseInputToggle != null) OnMouseInputToggle(false);
            _useMouseControl = false;
        }
        else if (!_useMouseControl && MouseMovement && !anyPadInput)
        {
            if (OnMouseInputToggle != null) OnMouseInputToggle(true);
            _useMouseControl = true;
        }
    }

    bool MouseMovement => _mouseDelta.magnitude > 0.2f;

    void Update()
    {
        Player.UpdatePlayerMoveInput();

        // Vibrate must be called again before the next Update to keep vibrating, as CameraShake
        // does every 0.01 seconds.
        if (_vibrate)
            _vibrate = false; // the input manager needs one frame of delay to stop vibrating
        else
            InputManager.ActiveDevice.StopVibration();

        UpdateMouseControl();
        CheckOnPause();
    }

    /// <summary>
    /// Controller-only cancel. Action4 and Action2 also drive UseMedkit and Melee, so one press can
    /// answer several queries.
    /// </summary>
    private bool Cancel => InputManager.ActiveDevice.Action4.WasPressed ||
                           InputManager.ActiveDevice.Action2.WasPressed;

    /// <summary>
    /// Pause takes priority. If Escape or Command is pressed, listeners get true. Otherwise
    /// UnpauseGame reduces to Cancel and sends false, so the listener decides what each value
    /// means.
    /// </summary>
    private void CheckOnPause()
    {
        if (PauseGame && OnPausePressed != null)
        {
            OnPausePressed(true);
        }
        else
        {
            if (UnpauseGame && OnPausePressed != null)
            {
                OnPausePressed(false);
            }
        }
    }

    private bool PauseGame => Input.GetKeyDown(KeyCode.Escape) ||
                              InputManager.ActiveDevice.Command.WasPressed;
    private bool UnpauseGame => PauseGame ||
                                Cancel;

    /// <summary>
    /// KeyCode.None arguments are skipped, so callers can pass placeholders for unused slots.
    /// </summary>
    private static bool AnyKey(KeyCode key1, KeyCode key2 = KeyCode.None, KeyCode key3 = KeyCode.None)
    {

        if (key1 != KeyCode.None && Input.GetKey(key1)) return true;
        if (key2 != KeyCode.None && Input.GetKey(key2)) return true;
        if (key3 != KeyCode.None && Input.GetKey(key3)) return true;

        return false;
    }

    private static bool AnyKeyDown(KeyCode key1, KeyCode key2 = KeyCode.None, KeyCode key3 = KeyCode.None)
    {
        if (key1 != KeyCode.None && Input.GetKeyDown(key1)) return true;
        if (key2 != KeyCode.None && Input.GetKeyDown(key2)) return true;
        if (key3 != KeyCode.None && Input.GetKeyDown(key3)) return true;

        return false;
    }

    /// <summary>
    /// Keyboard and mouse count only on the press frame, but sticks and triggers count for as long
    /// as they are held.
    /// </summary>
    public static bool AnyKeyIsPressed
    {
        get
        {
            return Input.anyKeyDown || 
                   InputManager.ActiveDevice.LeftStick.IsPressed ||
                   InputManager.ActiveDevice.RightStick.IsPressed ||
                   InputManager.ActiveDevice.LeftTrigger.IsPressed ||
                   InputManager.ActiveDevice.RightTrigger.IsPressed;
        }
    }
}
