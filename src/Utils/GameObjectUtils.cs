using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster.Utils
{
    public static class GameObjectUtils
    {
        /// <summary>
        /// The T components under the component's object, inactive ones too, without the
        /// object's own.
        /// </summary>
        public static T[] GetComponentsOnlyInChildren<T>(Component component) where T : Component
        {
            List<T> result = new List<T>(component.GetComponentsInChildren<T>(true));
            result.RemoveAll(item => item.gameObject == component.gameObject);
            return result.ToArray();
        }
    }
}
