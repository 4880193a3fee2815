// Stand-in for Unity UI's Selectable and Navigation (Unity engine's UI package, not available
// here): interactable (together with the CanvasGroups above it), selection through the current
// EventSystem, and the navigation that keyboard or pad moves follow (explicit links, or the nearest
// interactable Selectable in the move's direction).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        [SerializeField] private Mode _mode;
        [SerializeField] private Selectable _selectOnUp;
        [SerializeField] private Selectable _selectOnDown;
        [SerializeField] private Selectable _selectOnLeft;
        [SerializeField] private Selectable _selectOnRight;

        public Mode mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public Selectable selectOnUp
        {
            get { return _selectOnUp; }
            set { _selectOnUp = value; }
        }

        public Selectable selectOnDown
        {
            get { return _selectOnDown; }
            set { _selectOnDown = value; }
        }

        public Selectable selectOnLeft
        {
            get { return _selectOnLeft; }
            set { _selectOnLeft = value; }
        }

        public Selectable selectOnRight
        {
            get { return _selectOnRight; }
            set { _selectOnRight = value; }
        }

        public static Navigation defaultNavigation
        {
            get
            {
                var navigation = new Navigation();
                navigation._mode = Mode.Automatic;
                return navigation;
            }
        }
    }

    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] private Navigation _navigation = Navigation.defaultNavigation;
        [SerializeField] private bool _interactable = true;

        public Navigation navigation
        {
            get { return _navigation; }
            set { _navigation = value; }
        }

        /// <summary>Turning it off while selected clears the selection, as in Unity.</summary>
        public bool interactable
        {
            get { return _interactable; }
            set
            {
                if (_interactable == value) return;
                _interactable = value;
                var eventSystem = EventSystem.current;
                if (!_interactable && eventSystem != null && eventSystem.currentSelectedGameObject == gameObject)
                {
                    eventSystem.SetSelectedGameObject(null);
                }
            }
        }

        /// <summary>Interactable, and every enabled CanvasGroup on this object and its parents (up
        /// to one that ignores parent groups) allows interaction.</summary>
        public virtual bool IsInteractable()
        {
            return _interactable && GroupsAllowInteraction();
        }

        private bool GroupsAllowInteraction()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var stop = false;
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable) return false;
                    if (group.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        public virtual void Select()
        {
            var eventSystem = EventSystem.current;
            if (eventSystem == null || eventSystem.alreadySelecting) return;
            eventSystem.SetSelectedGameObject(gameObject);
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return FindSelectable(Navigation.Mode.Horizontal, _navigation.selectOnLeft, -Vector3.right);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return FindSelectable(Navigation.Mode.Horizontal, _navigation.selectOnRight, Vector3.right);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return FindSelectable(Navigation.Mode.Vertical, _navigation.selectOnUp, Vector3.up);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return FindSelectable(Navigation.Mode.Vertical, _navigation.selectOnDown, -Vector3.up);
        }

        /// <summary>The explicit link, or (when the mode moves along this axis) the active
        /// interactable Selectable that scores best in the direction: the distance along it over
        /// the squared distance, as in Unity.</summary>
        private Selectable FindSelectable(Navigation.Mode axis, Selectable link, Vector3 direction)
        {
            if (_navigation.mode == Navigation.Mode.Explicit) return link;
            if ((_navigation.mode & axis) == 0) return null;
            Selectable best = null;
            var bestScore = float.NegativeInfinity;
            foreach (var other in FindObjectsOfType<Selectable>())
            {
                if (other == this || !other.IsInteractable() || other._navigation.mode == Navigation.Mode.None) continue;
                var offset = other.transform.position - transform.position;
                var along = Vector3.Dot(direction, offset);
                if (along <= 0f || along / offset.sqrMagnitude <= bestScore) continue;
                bestScore = along / offset.sqrMagnitude;
                best = other;
            }
            return best;
        }

        /// <summary>A left press selects the control when it can be navigated to.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            var eventSystem = EventSystem.current;
            if (IsInteractable() && _navigation.mode != Navigation.Mode.None && eventSystem != null)
            {
                eventSystem.SetSelectedGameObject(gameObject, eventData);
            }
        }
    }
}
