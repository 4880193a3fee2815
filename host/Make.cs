using System;
using System.Reflection;
using UnityEngine;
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

        /// <summary>An object under the parent; its components are added once it is placed, so
        /// that a part of a prefab stays outside the scene.</summary>
        public static GameObject Go(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, Array.FindAll(components, t => t == typeof(RectTransform)));
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var type in components)
            {
                if (type != typeof(RectTransform)) go.AddComponent(type);
            }
            return go;
        }

        /// <summary>A prefab (an asset outside the scene) with its components.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            return GameObject.CreatePrefab(name, components);
        }

        /// <summary>An animator controller whose states are blank clips of 1 s (the art);
        /// <paramref name="states"/> names the states the scripts play.</summary>
        public static RuntimeAnimatorController Controller(string name, params string[] states)
        {
            var controller = new RuntimeAnimatorController { name = name };
            foreach (var state in states) controller.AddState(state);
            return controller;
        }

        public static Animator Animator(GameObject go, RuntimeAnimatorController controller)
        {
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        public static SpriteRenderer Renderer(GameObject go, string sprite, string sortingLayer = "Default")
        {
            var renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite(sprite);
            renderer.sortingLayerName = sortingLayer;
            return renderer;
        }

        public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = trigger;
            return box;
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

        /// <summary>A UI object: a RectTransform under the parent.</summary>
        public static GameObject Ui(string name, Transform parent, params Type[] components)
        {
            var types = new Type[components.Length + 1];
            types[0] = typeof(RectTransform);
            components.CopyTo(types, 1);
            return Go(name, parent, types);
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent)
        {
            return Ui(name, parent).AddComponent<Image>();
        }

        public static CanvasGroup Panel(string name, Transform parent, params Type[] components)
        {
            var go = Ui(name, parent, components);
            return go.GetComponent<CanvasGroup>() ?? go.AddComponent<CanvasGroup>();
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

        /// <summary>An entry of the control's EventTrigger (added once), as a scene stores it: on the
        /// UI event, a method of a target object, with an optional fixed argument.</summary>
        public static void Trigger(Component control, UnityEngine.EventSystems.EventTriggerType id, UnityEngine.Object target, string method, object argument = null)
        {
            var trigger = control.GetComponent<UnityEngine.EventSystems.EventTrigger>() ?? control.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            var entry = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = id };
            if (argument == null) entry.callback.AddPersistentListener(target, method);
            else entry.callback.AddPersistentListener(target, method, argument);
            trigger.triggers.Add(entry);
        }

        /// <summary>Makes the button a row changed with left/right while selected (the row's
        /// method gets the fixed argument of that side).</summary>
        public static Button SideSwitch(Button button, UnityEngine.Object target, string method, object left, object right)
        {
            var side = button.gameObject.AddComponent<SideSwitchButton>();
            side.LeftMoveEvent.AddPersistentListener(target, method, left);
            side.RightMoveEvent.AddPersistentListener(target, method, right);
            return button;
        }

        /// <summary>Lays the list's children out in a column from the top, as a vertical layout
        /// group would (the positions that keyboard and pad navigation follow).</summary>
        public static void Column(Transform list, float step = 40f)
        {
            for (var i = 0; i < list.childCount; i++) list.GetChild(i).localPosition = new Vector3(0f, -step * i, 0f);
        }

        public static Sprite Sprite(string name)
        {
            return UnityEngine.Sprite.Placeholder(name);
        }
    }
}
