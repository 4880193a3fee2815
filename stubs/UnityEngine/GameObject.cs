// Stand-in for UnityEngine.GameObject (Unity engine, not available here): components, active
// state, tag, layer, Find, and the scene registry the stand-in engine runs its messages over.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] private static readonly List<GameObject> _all = new List<GameObject>();
        [NonSerialized] internal readonly List<Component> ComponentList = new List<Component>();
        [NonSerialized] internal bool _dontDestroyOnLoad;
        [NonSerialized] internal bool _isAsset;
        [NonSerialized] private bool _activeSelf = true;
        [NonSerialized] private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            _all.Add(this);
            _isAsset = PlayerLoop.BuildingAssets;
            _transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            _transform.Attach(this);
            ComponentList.Add(_transform);
            foreach (var type in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform)))
            {
                AddComponent(type);
            }
        }

        /// <summary>Creates a prefab: an asset outside every scene that gets no messages until it
        /// is instantiated (the host builds prefabs with it).</summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            var previous = PlayerLoop.BuildingAssets;
            PlayerLoop.BuildingAssets = true;
            try
            {
                return new GameObject(name, components);
            }
            finally
            {
                PlayerLoop.BuildingAssets = previous;
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is kept as the tag in this stub, whereas Unity throws when the tag being set
        /// is not defined in the project.
        /// </summary>
        public string tag { get; set; }

        /// <summary>
        /// Any int is kept as the layer in this stub, whereas Unity takes only 0 to 31 and reports
        /// an error for other values.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf) return false;
                var parent = _transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>True when the object is part of the loaded scene (not a prefab asset).</summary>
        internal bool InScene
        {
            get { return !_destroyed && !_transform.root.gameObject._isAsset; }
        }

        public bool CompareTag(string value)
        {
            // A tag that is not defined just compares false in this stub, whereas Unity reports an
            // error for it.
            return tag == value;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var before = activeInHierarchy;
            _activeSelf = value;
            var after = activeInHierarchy;
            if (before != after) PlayerLoop.OnActiveChanged(this, after);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (_transform is RectTransform) return _transform;
                var rect = new RectTransform();
                rect.ReplaceTransform(_transform);
                ComponentList[ComponentList.IndexOf(_transform)] = rect;
                _transform = rect;
                return rect;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            Cloner.InitSerializedDefaults(component);
            component.Attach(this);
            ComponentList.Add(component);
            PlayerLoop.OnComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in ComponentList)
            {
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return ComponentList.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (go._destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            result.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.Children)
            {
                CollectInChildren(child.gameObject, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.GetComponents<T>());
            }
            return result.ToArray();
        }

        /// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            foreach (var go in SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                var match = true;
                for (var i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return SceneObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        /// <summary>Every live object of the loaded scenes, roots in creation order, children
        /// after their parent.</summary>
        internal static List<GameObject> SceneObjects()
        {
            var result = new List<GameObject>();
            foreach (var go in _all.ToArray())
            {
                if (go._destroyed || go._transform.parent != null || go._isAsset) continue;
                AddTree(go, result);
            }
            return result;
        }

        internal static List<GameObject> AllObjects()
        {
            return _all;
        }

        internal static void AddTree(GameObject go, List<GameObject> result)
        {
            if (go._destroyed) return;
            result.Add(go);
            foreach (var child in go._transform.Children)
            {
                AddTree(child.gameObject, result);
            }
        }

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            var parent = _transform.RawParent;
            var tree = new List<GameObject>();
            AddTree(this, tree);
            foreach (var go in tree)
            {
                foreach (var c in go.ComponentList.ToArray())
                {
                    PlayerLoop.OnComponentDestroyed(c);
                }
            }
            foreach (var go in tree)
            {
                foreach (var c in go.ComponentList)
                {
                    c._destroyed = true;
                }
                go._destroyed = true;
                _all.Remove(go);
            }
            if (!ReferenceEquals(parent, null)) parent.Children.Remove(_transform);
        }
    }
}
