// Part of the Unity engine stand-in: Instantiate. Copies a GameObject tree (or a lone
// ScriptableObject) as Unity does: each component is constructed anew and gets the serialized
// fields of its original (engine components: all their state), with references into the copied
// tree pointed at the copies; arrays, lists and [Serializable] classes are copied by value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        public static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation, bool worldPositionStays = false)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var sourceRoot = original is Component c ? c.gameObject : original as GameObject;
            if (sourceRoot == null)
            {
                var copy = (Object)CopyObject(original, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var cloneRoot = CloneTree(sourceRoot, map, parent);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            cloneRoot.name = sourceRoot.name + "(Clone)";
            var t = cloneRoot.transform;
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = sourceRoot.transform.position;
                t.rotation = sourceRoot.transform.rotation;
            }
            PlayerLoop.ActivateTree(cloneRoot);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, Transform parent)
        {
            var previous = PlayerLoop.BuildingAssets;
            PlayerLoop.BuildingAssets = parent != null && parent.root.gameObject._isAsset;
            GameObject go;
            try
            {
                go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            }
            finally
            {
                PlayerLoop.BuildingAssets = previous;
            }
            go.tag = source.tag;
            go.layer = source.layer;
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.CopyLocal(source.transform);
            if (source.transform is RectTransform rs) CopyFields(rs, go.transform, map);
            foreach (var component in source.ComponentList)
            {
                if (component is Transform || component._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(go);
                go.ComponentList.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.Children.ToArray())
            {
                CloneTree(child.gameObject, map, go.transform);
            }
            return go;
        }

        private static object CopyObject(object original, Dictionary<object, object> map)
        {
            var type = original.GetType();
            var copy = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            map[original] = copy;
            CopyFields(original, copy, map);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                // For an engine type, every instance field is copied, private runtime state
                // included, unless it is marked NonSerialized, const or readonly. An AudioSource
                // cloned while playing therefore reports isPlaying here, while in Unity a fresh
                // clone is not playing until Play or playOnAwake starts it.
                var engineType = type.Assembly == EngineAssembly;
                foreach (var field in type.GetFields(Flags))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsLiteral || field.IsInitOnly) continue;
                    if (!engineType && !IsSerialized(field)) continue;
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map, engineType));
                }
            }
        }

        /// <summary>As Unity's serializer does for a new component or asset: serialized fields of
        /// the game's types left null get an empty array, list or string, or a new instance of a
        /// [Serializable] class (to a depth of seven, as Unity).</summary>
        public static void InitSerializedDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            for (var type = target.GetType(); type != null && type.Assembly != EngineAssembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(Flags))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsLiteral || field.IsInitOnly || !IsSerialized(field)) continue;
                    var fieldType = field.FieldType;
                    if (field.GetValue(target) != null || typeof(Object).IsAssignableFrom(fieldType)) continue;
                    object value = null;
                    if (fieldType.IsArray) value = Array.CreateInstance(fieldType.GetElementType(), 0);
                    else if (fieldType == typeof(string)) value = "";
                    else if (fieldType.IsGenericType || (fieldType.IsClass && fieldType.GetConstructor(Type.EmptyTypes) != null)) value = Activator.CreateInstance(fieldType);
                    if (value == null) continue;
                    if (!fieldType.IsArray && !fieldType.IsGenericType && fieldType != typeof(string)) InitSerializedDefaults(value, depth + 1);
                    field.SetValue(target, value);
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsArray) return IsSerializableType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0]);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsInterface || type.IsAbstract || type.IsGenericType || typeof(Delegate).IsAssignableFrom(type)) return false;
            return type.Assembly == EngineAssembly || type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static readonly Dictionary<Type, bool> _holdsReferences = new Dictionary<Type, bool>();

        /// <summary>True for a struct with reference fields (such as a Navigation that names
        /// other buttons), which are pointed at the copies too.</summary>
        private static bool HoldsReferences(Type type)
        {
            if (_holdsReferences.TryGetValue(type, out var holds)) return holds;
            holds = (type.Assembly == EngineAssembly || type.IsDefined(typeof(SerializableAttribute), false))
                && type.GetFields(Flags).Any(f => !f.FieldType.IsValueType);
            _holdsReferences[type] = holds;
            return holds;
        }

        private static object CopyValue(object value, Dictionary<object, object> map, bool engineOwner)
        {
            if (value == null) return null;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            if (type.IsValueType)
            {
                if (HoldsReferences(type)) CopyFields(value, value, map);
                return value;
            }
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Object) return value;
            if (value is Delegate) return null;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, engineOwner), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (var item in list) copy.Add(CopyValue(item, map, engineOwner));
                return copy;
            }
            if (value is IDictionary dictionary)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry entry in dictionary) copy[CopyValue(entry.Key, map, engineOwner)] = CopyValue(entry.Value, map, engineOwner);
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == EngineAssembly || engineOwner)
            {
                return CopyObject(value, map);
            }
            return value;
        }
    }
}
