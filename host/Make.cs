using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What a scene file would hold, written in code: objects, components, and the inspector
    /// values (serialized fields, private ones too) set on them.
    /// </summary>
    public static class Make
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static GameObject Go(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Go(name, parent).AddComponent<T>();
        }

        /// <summary>Sets a field as the inspector would, walking the base classes for private
        /// fields.</summary>
        public static T Set<T>(this T target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Flags | BindingFlags.DeclaredOnly);
                if (info == null) continue;
                info.SetValue(target, value);
                return target;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static object Get(object target, string field)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Flags | BindingFlags.DeclaredOnly);
                if (info != null) return info.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>A UI object: a RectTransform under the parent.</summary>
        public static GameObject Ui(string name, Transform parent, params Type[] components)
        {
            var go = Go(name, parent, typeof(RectTransform));
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        public static TMPro.TextMeshProUGUI Label(string name, Transform parent, string text)
        {
            var label = Ui(name, parent).AddComponent<TMPro.TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        /// <summary>A button with a label; the listener is stored as a scene stores it (a method of
        /// a target object, with an optional fixed argument).</summary>
        public static Button Button(string name, Transform parent, string text, UnityEngine.Object target = null, string method = null, object argument = null)
        {
            var button = Ui(name, parent, typeof(Image)).AddComponent<Button>();
            Label("Text", button.transform, text);
            if (target != null)
            {
                if (argument == null) button.onClick.AddPersistentListener(target, method);
                else button.onClick.AddPersistentListener(target, method, argument);
            }
            return button;
        }

        public static Sprite Sprite(string name)
        {
            return UnityEngine.Sprite.Placeholder(name);
        }
    }
}
