// Stand-in for Unity's GameObject (components, active flags, activation life cycle, messages) and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only DontRequireReceiver exists here; Unity also has RequireReceiver, which logs an error
    /// when no component has the method.
    /// </summary>
    public enum SendMessageOptions
    {
        DontRequireReceiver
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the project's own layer names get the next free numbers when first asked for.
        private static readonly List<string> _names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", string.Empty, "Water", "UI", string.Empty, string.Empty
        };

        public static int NameToLayer(string layerName)
        {
            // A name not yet known is added at the next free number, where Unity gives -1 for a
            // layer that is not defined.
            if (!_names.Contains(layerName))
            {
                _names.Add(layerName);
            }
            return _names.IndexOf(layerName);
        }
    }

    public sealed class GameObject : Object
    {
        #region Fields
        // Every object not yet destroyed, assets included, in creation order.
        internal static List<GameObject> _all = new List<GameObject>();
        // Changes whenever objects, components, active flags or parents change (FindObjectsOfType's cache).
        internal static int Version;
        // While above zero (cloning) or while a scene is built, activation waits.
        internal static int Suspend;
        internal static bool SceneBuilding;

        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _dontDestroyOnLoad;
        #endregion

        #region Constructors
        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            _name = name;
            _all.Add(this);
            Version++;
            var t = new Transform();
            t._gameObject = this;
            _components.Add(t);
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }
        #endregion

        #region Properties
        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is taken, where Unity throws when the tag is not defined in the project's tag
        /// list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return !_isAsset && ActiveTree; }
        }

        // Active flags up the hierarchy, asset or not.
        internal bool ActiveTree
        {
            get
            {
                for (var t = transform; t != null; t = t._parent)
                {
                    if (!t.gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal static bool CanActivate
        {
            get { return Suspend == 0 && !SceneBuilding; }
        }
        #endregion

        #region Public methods
        public static GameObject Find(string name)
        {
            // Only an exact name matches here; Unity's Find also takes a hierarchy path such as
            // parent/child.
            foreach (var go in _all)
            {
                if (go._name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            Version++;
            bool now = activeInHierarchy;
            if (was && !now)
            {
                DeactivateTree();
            }
            else if (!was && now)
            {
                ActivateTree();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)NewInstance(componentType);
            component._gameObject = this;
            var newTransform = component as Transform;
            if (newTransform != null)
            {
                var old = transform;
                newTransform._parent = old._parent;
                newTransform._children = old._children;
                newTransform.localPosition = old.localPosition;
                newTransform.localRotation = old.localRotation;
                newTransform.localScale = old.localScale;
                if (old._parent != null)
                {
                    old._parent._children[old._parent._children.IndexOf(old)] = newTransform;
                }
                foreach (var child in old._children)
                {
                    child._parent = newTransform;
                }
                old._destroyed = true;
                _components[0] = newTransform;
                Version++;
                return newTransform;
            }
            _components.Add(component);
            Version++;
            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                MonoBehaviour.Register(behaviour);
                if (activeInHierarchy && CanActivate)
                {
                    behaviour.Activate();
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in _components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            Collect(result, false, true);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(result, true, includeInactive);
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t._parent)
            {
                var found = t.gameObject.GetComponent(typeof(T));
                if (found != null && t.gameObject.ActiveTree)
                {
                    return (T)(object)found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (activeInHierarchy)
            {
                foreach (var c in _components.ToArray())
                {
                    var behaviour = c as MonoBehaviour;
                    if (behaviour != null && !behaviour._destroyed)
                    {
                        behaviour.Call(methodName, value);
                    }
                }
            }
        }
        #endregion

        #region Engine internals
        private void Collect<T>(List<T> result, bool children, bool includeInactive)
        {
            if (!includeInactive && !ActiveTree)
            {
                return;
            }
            foreach (var c in _components)
            {
                if (c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            if (children)
            {
                foreach (var child in transform._children)
                {
                    child.gameObject.Collect(result, true, includeInactive);
                }
            }
        }

        // Awake/OnEnable for the components of this object and its active children.
        internal void ActivateTree()
        {
            if (!CanActivate)
            {
                return;
            }
            foreach (var c in _components.ToArray())
            {
                var behaviour = c as MonoBehaviour;
                if (behaviour != null && activeInHierarchy)
                {
                    behaviour.Activate();
                }
            }
            foreach (var child in transform._children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    child.gameObject.ActivateTree();
                }
            }
        }

        // OnDisable for the enabled components of this object and its children; their coroutines stop.
        internal void DeactivateTree()
        {
            foreach (var c in _components.ToArray())
            {
                var behaviour = c as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.Deactivate();
                }
            }
            foreach (var child in transform._children.ToArray())
            {
                child.gameObject.DeactivateTree();
            }
        }
        #endregion
    }
}
