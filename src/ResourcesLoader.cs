using System.Collections.Generic;
using UltimateFishmaster.Data;
using UnityEngine;

namespace UltimateFishmaster
{
    [CreateAssetMenu(fileName = "ResourcesLoader", menuName = "UF/ResourcesLoader")]
    public class ResourcesLoader : ScriptableObject
    {
        [SerializeField]
        public List<GameResource> _lures;

        [SerializeField]
        public List<GameResource> _rods;

        [SerializeField]
        public List<GameResource> _locations;

        public void Initialize()
        {
            _lures.Sort();
            _rods.Sort();
            _locations.Sort();
        }

        public GameObject GetLureObjectById(string id)
        {
            return GetObjectById(_lures, id);
        }

        public GameObject GetFishingRodObjectById(string id)
        {
            return GetObjectById(_rods, id);
        }

        public GameObject GetLocationById(string id)
        {
            return GetObjectById(_locations, id);
        }

        /// <summary>
        /// BinarySearch needs the list in the order GameResource compares by; Initialize sorts
        /// lures, rods and locations that way. The probe is built from the id alone.
        /// </summary>
        GameObject GetObjectById(List<GameResource> list, string id)
        {
            int index = list.BinarySearch(new GameResource(id));
            // A negative index means the id is not present; the caller gets null.
            if (index < 0)
            {
                return null;
            }

            return list[index].Prefab;
        }
    }
}
