// Stand-in for UnityEngine.EventSystems' EventSystem and input modules (Unity engine's UI package,
// not available here): the current event system, its selection (sending OnDeselect/OnSelect to the
// objects' handlers), and a StandaloneInputModule that selects firstSelectedGameObject when it is
// activated and each frame sends a move on an arrow key (WASD, the pad's left stick) to the selected
// object and moves the selection along its navigation, and submits it on Enter (the pad's action
// button). Pointer input is fed by the host through ExecuteEvents, not read here.
using System;
using System.Collections.Generic;
using InControl;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    [DisallowMultipleComponent]
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        [SerializeField] private GameObject _firstSelected;
        [NonSerialized] private GameObject _currentSelected;
        [NonSerialized] private BaseInputModule _currentInputModule;
        [NonSerialized] private bool _selectionGuard;

        static EventSystem()
        {
            PlayerLoop.Resetting += () => _systems.Clear();
        }

        /// <summary>The first enabled event system, as in Unity.</summary>
        public static EventSystem current
        {
            get
            {
                _systems.RemoveAll(s => s == null);
                return _systems.Count > 0 ? _systems[0] : null;
            }
        }

        public GameObject firstSelectedGameObject
        {
            get { return _firstSelected; }
            set { _firstSelected = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return _currentSelected; }
        }

        public bool alreadySelecting
        {
            get { return _selectionGuard; }
        }

        protected virtual void OnEnable()
        {
            _systems.Add(this);
        }

        protected virtual void OnDisable()
        {
            if (_currentInputModule != null)
            {
                _currentInputModule.DeactivateModule();
                _currentInputModule = null;
            }
            _systems.Remove(this);
        }

        /// <summary>As Unity's first Update: the first enabled input module on this object is
        /// activated (a StandaloneInputModule then selects firstSelectedGameObject).</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            BaseInputModule module = null;
            foreach (var m in GetComponents<BaseInputModule>())
            {
                if (m.isActiveAndEnabled)
                {
                    module = m;
                    break;
                }
            }
            if (module != null && module != _currentInputModule) ChangeEventModule(module);
            if (_currentInputModule != null) _currentInputModule.Process();
        }

        private void ChangeEventModule(BaseInputModule module)
        {
            if (_currentInputModule != null) _currentInputModule.DeactivateModule();
            _currentInputModule = module;
            module.ActivateModule();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            _selectionGuard = true;
            try
            {
                if (selected == _currentSelected) return;
                ExecuteEvents.Execute(_currentSelected, pointer, ExecuteEvents.deselectHandler);
                _currentSelected = selected;
                ExecuteEvents.Execute(_currentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                _selectionGuard = false;
            }
        }
    }

    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void DeactivateModule()
        {
        }

        public virtual void Process()
        {
        }
    }

    public class StandaloneInputModule : BaseInputModule
    {
        /// <summary>Selects the current selection, or else the event system's
        /// firstSelectedGameObject.</summary>
        public override void ActivateModule()
        {
            base.ActivateModule();
            if (eventSystem == null) return;
            var toSelect = eventSystem.currentSelectedGameObject;
            if (toSelect == null) toSelect = eventSystem.firstSelectedGameObject;
            eventSystem.SetSelectedGameObject(toSelect, new BaseEventData(eventSystem));
        }

        /// <summary>A move (a direction pressed this frame) is sent to the selected object, then
        /// selects the Selectable it navigates to; else Enter sends it a submit.</summary>
        public override void Process()
        {
            var selected = eventSystem.currentSelectedGameObject;
            if (selected == null) return;
            var selectable = selected.GetComponent<Selectable>();
            Selectable next = null;
            if (selectable == null) return;
            var move = MoveDirection.None;
            if (Pressed(KeyCode.UpArrow, KeyCode.W, InputControlType.LeftStickUp)) move = MoveDirection.Up;
            else if (Pressed(KeyCode.DownArrow, KeyCode.S, InputControlType.LeftStickDown)) move = MoveDirection.Down;
            else if (Pressed(KeyCode.LeftArrow, KeyCode.A, InputControlType.LeftStickLeft)) move = MoveDirection.Left;
            else if (Pressed(KeyCode.RightArrow, KeyCode.D, InputControlType.LeftStickRight)) move = MoveDirection.Right;
            if (move != MoveDirection.None)
            {
                ExecuteEvents.Execute(selected, new AxisEventData(eventSystem) { moveDir = move }, ExecuteEvents.moveHandler);
            }
            if (move == MoveDirection.Up) next = selectable.FindSelectableOnUp();
            else if (move == MoveDirection.Down) next = selectable.FindSelectableOnDown();
            else if (move == MoveDirection.Left) next = selectable.FindSelectableOnLeft();
            else if (move == MoveDirection.Right) next = selectable.FindSelectableOnRight();
            else if (Pressed(KeyCode.Return, KeyCode.KeypadEnter, InputControlType.Action1))
            {
                ExecuteEvents.Execute(selected, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
            }
            if (next != null && next.IsActive()) eventSystem.SetSelectedGameObject(next.gameObject, new BaseEventData(eventSystem));
        }

        private static bool Pressed(KeyCode key, KeyCode other, InputControlType pad)
        {
            return Input.GetKeyDown(key) || Input.GetKeyDown(other) || InputManager.ActiveDevice.GetControl(pad).WasPressed;
        }

        /// <summary>Ends the pointers' state (a drag in progress) and clears the selection, as
        /// Unity's pointer module does.</summary>
        public override void DeactivateModule()
        {
            base.DeactivateModule();
            if (eventSystem == null) return;
            eventSystem.SetSelectedGameObject(null, new BaseEventData(eventSystem));
        }
    }
}
