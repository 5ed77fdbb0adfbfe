// Stand-in for Unity's UnityEngine.Object: null semantics of destroyed objects, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        #region Fields
        internal bool _destroyed;
        internal string _name = string.Empty;
        private static readonly Dictionary<Type, KeyValuePair<int, Array>> _found = new Dictionary<Type, KeyValuePair<int, Array>>();
        #endregion

        #region Properties
        public string name
        {
            get
            {
                var component = this as Component;
                return component != null && component.gameObject != null ? component.gameObject._name : _name;
            }
            set
            {
                var component = this as Component;
                if (component != null && component.gameObject != null)
                {
                    component.gameObject._name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }
        #endregion

        #region Null semantics
        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            return ReferenceEquals(other, null) || !ReferenceEquals(o, null) ? this == o : false;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
        #endregion

        #region Destroy
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                EngineHost.ScheduleDestroy(obj, Time.time + t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go._dontDestroyOnLoad = true;
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object
        {
            var found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            KeyValuePair<int, Array> cached;
            if (_found.TryGetValue(typeof(T), out cached) && cached.Key == GameObject.Version)
            {
                return (T[])cached.Value.Clone();
            }
            var result = new List<T>();
            foreach (var go in GameObject._all)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    result.Add(go as T);
                }
                foreach (var c in go._components)
                {
                    if (c is T)
                    {
                        result.Add(c as T);
                    }
                }
            }
            _found[typeof(T)] = new KeyValuePair<int, Array>(GameObject.Version, result.ToArray());
            return result.ToArray();
        }
        #endregion

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, position, rotation);
        }

        private static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var sourceGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            var map = new Dictionary<object, object>(ReferenceComparer.Instance);
            if (sourceGo == null)
            {
                var copy = (Object)NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy._name = original._name + "(Clone)";
                return copy;
            }
            GameObject.Suspend++;
            GameObject clone;
            try
            {
                clone = CloneObjects(sourceGo, map);
                clone._name = sourceGo._name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                clone.transform.SetParent(parent, false);
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                    clone.transform.rotation = rotation;
                }
                else if (parent == null)
                {
                    clone.transform.position = sourceGo.transform.position;
                    clone.transform.rotation = sourceGo.transform.rotation;
                }
            }
            finally
            {
                GameObject.Suspend--;
            }
            if (clone.activeInHierarchy)
            {
                clone.ActivateTree();
            }
            return (Object)map[original];
        }

        private static GameObject CloneObjects(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source._name, source.transform.GetType());
            map[source] = go;
            go._activeSelf = source._activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            var t = go.transform;
            map[source.transform] = t;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (var c in source._components)
            {
                if (!(c is Transform))
                {
                    var copy = go.AddComponent(c.GetType());
                    map[c] = copy;
                    if (c is Behaviour)
                    {
                        ((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
                    }
                }
            }
            foreach (var child in source.transform._children)
            {
                CloneObjects(child.gameObject, map).transform.SetParent(t, false);
            }
            CopyFields(source.transform, t, map);
            return go;
        }

        internal static object NewInstance(Type type)
        {
            return type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        // Fields Unity would serialize, base class first: public or [SerializeField], not static, readonly or [NonSerialized].
        // Engine stand-in types keep all their own fields (Unity serializes its built-in state).
        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool allFields)
        {
            var types = new Stack<Type>();
            for (var t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                types.Push(t);
            }
            foreach (var t in types)
            {
                bool engine = allFields && t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject);
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(source.GetType(), true))
            {
                object value;
                if (TryCopyValue(f.GetValue(source), f.FieldType, map, out value))
                {
                    f.SetValue(target, value);
                }
            }
        }

        // Copies a serializable value: Object references remapped into the clone, plain [Serializable]
        // objects, arrays and lists copied deeply. False for values Unity would not serialize.
        private static bool TryCopyValue(object value, Type type, Dictionary<object, object> map, out object result)
        {
            result = value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                object mapped;
                if (value != null && map.TryGetValue(value, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            // A null array, list or class value stays null in the clone in this stub, while
            // Unity's serializer gives the clone an empty array or list or a new default instance.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || value == null && !type.IsValueType)
            {
                return true;
            }
            if (type.IsArray)
            {
                var source = (Array)value;
                var elementType = type.GetElementType();
                var array = Array.CreateInstance(elementType, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object item;
                    if (!TryCopyValue(source.GetValue(i), elementType, map, out item))
                    {
                        return false;
                    }
                    array.SetValue(item, i);
                }
                result = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                {
                    object item;
                    if (!TryCopyValue(element, elementType, map, out item))
                    {
                        return false;
                    }
                    list.Add(item);
                }
                result = list;
                return true;
            }
            var runtimeType = value.GetType();
            if (runtimeType.IsValueType)
            {
                return true;
            }
            // The copy takes the value's runtime type, and nesting has no depth limit in this
            // stub, while Unity serializes plain objects by the field's declared type, so a
            // derived instance loses its extra fields, and stops at ten levels.
            if (runtimeType.IsDefined(typeof(SerializableAttribute), false) && runtimeType.Assembly != typeof(object).Assembly)
            {
                var copy = NewInstance(runtimeType);
                foreach (var f in SerializedFields(runtimeType, false))
                {
                    object item;
                    if (TryCopyValue(f.GetValue(value), f.FieldType, map, out item))
                    {
                        f.SetValue(copy, item);
                    }
                }
                result = copy;
                return true;
            }
            return false;
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object a, object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(object o)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
            }
        }
        #endregion
    }
}
