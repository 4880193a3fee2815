// Stand-in for UnityEngine.Events (Unity engine, not available here): UnityEvent and UnityAction.
// Runtime listeners are called in the order added; persistent listeners (a target object and a
// method name, as a scene or prefab would store them) are copied with the object that holds the
// event, pointed at the copy of their target, and called by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object Target;
        public string MethodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> PersistentCalls = new List<PersistentCall>();

        /// <summary>Adds a listener as a scene would store it: a method of a target object.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            PersistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName });
        }

        public int GetPersistentEventCount()
        {
            return PersistentCalls.Count;
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in PersistentCalls.ToArray())
            {
                if (call.Target == null) continue;
                var method = call.Target.GetType().GetMethod(call.MethodName,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (method == null) continue;
                method.Invoke(call.Target, method.GetParameters().Length == 0 ? null : args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var listener in _listeners.ToArray()) listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            _listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var listener in _listeners.ToArray()) listener(arg0);
        }
    }
}
