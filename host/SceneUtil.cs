// Host (Unity's part): helpers that build scene objects and fill serialized fields, as Unity's scene loader does.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class SceneUtil
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// A new object under parent; under a UI object (RectTransform) it is a UI object too, as in Unity's editor.
        /// </summary>
        public static GameObject Go(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent);
                if (parent is RectTransform)
                {
                    go.AddComponent<RectTransform>();
                }
            }
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Go(name, parent).AddComponent<T>();
        }

        public static void Set(object target, string field, object value)
        {
            Find(target, field).SetValue(target is Type ? null : target, value);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)Find(target, field).GetValue(target is Type ? null : target);
        }

        /// <summary>
        /// Finds a field by name on the target's class or its base classes; a Type target means its static fields.
        /// </summary>
        private static FieldInfo Find(object target, string field)
        {
            for (Type type = target as Type ?? target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, FieldFlags);
                if (info != null)
                {
                    return info;
                }
            }
            throw new MissingFieldException((target as Type ?? target.GetType()).Name, field);
        }
    }
}
