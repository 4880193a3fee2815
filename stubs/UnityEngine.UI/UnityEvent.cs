// Stand-in for UnityEngine.Events (Unity engine, not available here): UnityEvent and UnityAction.
// Persistent listeners (a target object, a method name and optionally a fixed argument, as a scene
// or prefab would store them) are called first, then runtime listeners in the order added.
// Persistent listeners are copied with the object that holds the event and pointed at the copy of
// their target; runtime listeners are not copied, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object Target;
        public string MethodName;
        public bool HasArgument;
        public object Argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public List<PersistentCall> PersistentCalls = new List<PersistentCall>();

        /// <summary>Adds a listener as a scene would store it: a method of a target object, called
        /// with the event's own arguments (or none).</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            PersistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName });
        }

        /// <summary>Adds a listener as a scene would store it with a fixed argument (an int,
        /// float, string, bool or Object), such as OnResolutionToggle(-1).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            PersistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName, HasArgument = true, Argument = argument });
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in PersistentCalls.ToArray())
            {
                if (call.Target == null) continue;
                var callArgs = call.HasArgument ? new[] { call.Argument } : args;
                var method = FindMethod(call.Target.GetType(), call.MethodName, callArgs, !call.HasArgument);
                if (method == null) continue;
                try
                {
                    method.Invoke(call.Target, method.GetParameters().Length == 0 ? null : callArgs);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name, object[] args, bool allowNoParameters)
        {
            MethodInfo withoutParameters = null;
            foreach (var method in type.GetMethods(Flags))
            {
                if (method.Name != name || method.IsGenericMethodDefinition) continue;
                var parameters = method.GetParameters();
                if (parameters.Length == 0)
                {
                    if (allowNoParameters) withoutParameters = method;
                    continue;
                }
                if (parameters.Length != args.Length) continue;
                var fits = true;
                for (var i = 0; i < args.Length && fits; i++)
                {
                    var p = parameters[i].ParameterType;
                    fits = args[i] == null ? !p.IsValueType : p.IsInstanceOfType(args[i]);
                }
                if (fits) return method;
            }
            return withoutParameters;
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
