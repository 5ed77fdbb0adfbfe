// Stand-in for Unity's ScriptableObject: a data asset, never destroyed by scene loads.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)NewInstance(type);
        }
    }
}
