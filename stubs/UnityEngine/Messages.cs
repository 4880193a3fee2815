// Part of the Unity engine stand-in: sends Unity's messages (Awake, Start, Update, OnTrigger...)
// to components by reflection, on any access level, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The method of that name on the type or its bases, with that many
        /// parameters.</summary>
        public static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (_cache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    if (m.GetParameters().Length == argCount) found = m;
                }
            }
            _cache[key] = found;
            return found;
        }

        /// <summary>Calls the message if the component defines it; an IEnumerator result runs as
        /// a coroutine (Start may be one). Exceptions are logged, as the engine does.</summary>
        public static void Send(Component c, string name, params object[] args)
        {
            var method = Find(c.GetType(), name, args.Length);
            if (method == null && args.Length == 1) method = Find(c.GetType(), name, 0);
            if (method == null) return;
            try
            {
                var result = method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) Coroutines.Start(mb, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary>Calls a parameterless message on an asset object (a ScriptableObject).</summary>
        public static void SendToAsset(Object o, string name)
        {
            var method = Find(o.GetType(), name, 0);
            if (method == null) return;
            try
            {
                method.Invoke(o, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
