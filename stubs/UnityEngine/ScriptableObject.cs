// Stand-in for Unity's ScriptableObject: a data asset, never destroyed by scene loads.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)NewInstance(typeof(T));
        }
    }
}
