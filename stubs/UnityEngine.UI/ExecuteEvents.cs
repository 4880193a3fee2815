// Stand-in for UnityEngine.EventSystems' handler interfaces and ExecuteEvents (Unity engine's UI
// package, not available here): an event is sent to every active and enabled component of the
// target object that implements the handler; a handler's exception is logged, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Only nine of Unity's handler interfaces are declared in this stub; drag, drop, scroll,
    /// cancel and update-selected handlers have no interface here.
    /// </summary>
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }

    /// <summary>
    /// Only the matching nine event functions exist, and there is no ExecuteHierarchy or
    /// GetEventHandler, so an event reaches only the target object itself, whereas Unity can also
    /// bubble it up to the nearest parent that handles it.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        private static readonly EventFunction<IPointerEnterHandler> _pointerEnterHandler = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IPointerExitHandler> _pointerExitHandler = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IPointerDownHandler> _pointerDownHandler = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IPointerUpHandler> _pointerUpHandler = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IPointerClickHandler> _pointerClickHandler = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<ISelectHandler> _selectHandler = (h, d) => h.OnSelect(d);
        private static readonly EventFunction<IDeselectHandler> _deselectHandler = (h, d) => h.OnDeselect(d);
        private static readonly EventFunction<ISubmitHandler> _submitHandler = (h, d) => h.OnSubmit(d);
        private static readonly EventFunction<IMoveHandler> _moveHandler = (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d));

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler
        {
            get { return _pointerEnterHandler; }
        }

        public static EventFunction<IPointerExitHandler> pointerExitHandler
        {
            get { return _pointerExitHandler; }
        }

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return _pointerDownHandler; }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return _pointerUpHandler; }
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return _pointerClickHandler; }
        }

        public static EventFunction<ISelectHandler> selectHandler
        {
            get { return _selectHandler; }
        }

        public static EventFunction<IDeselectHandler> deselectHandler
        {
            get { return _deselectHandler; }
        }

        public static EventFunction<ISubmitHandler> submitHandler
        {
            get { return _submitHandler; }
        }

        public static EventFunction<IMoveHandler> moveHandler
        {
            get { return _moveHandler; }
        }

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T result)) throw new ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting " + typeof(T));
            return result;
        }

        /// <summary>Calls the function on each handler of the object; true if there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = new List<T>();
            if (target != null && target.activeInHierarchy)
            {
                foreach (var component in target.GetComponents<Component>())
                {
                    if (!(component is T handler)) continue;
                    if (component is Behaviour behaviour && !behaviour.isActiveAndEnabled) continue;
                    handlers.Add(handler);
                }
            }
            foreach (var handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }
    }
}
