/*
 * Load reads the active location's balance settings and spawns that many plain larvae, then that
 * many toxic ones. Each larva is placed in the active lake's water. Its x is drawn across the
 * lake's length, centred on zero, and its y between the water depth and the water top. A count of
 * zero or less places nothing.
 */
using System;
using UltimateFishmaster.Data;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace UltimateFishmaster
{
    /// <summary>
    /// Places the active lake's larvae (countLarva plain, countToxicLarva toxic) at random points
    /// in its water.
    /// </summary>
    [Serializable]
    public class WaterBonusManager
    {
        [SerializeField] private Larva _larvaPrefab;
        [SerializeField] private Larva _toxicLarvaPrefab;

        public void Load()
        {
            LocationSettings settings = GameBalance.Instance.GetLocation(Main.Instance.Save.GameData.ActiveLocation);
            Place(_larvaPrefab, settings.countLarva);
            Place(_toxicLarvaPrefab, settings.countToxicLarva);
        }

        private void Place(Larva prefab, int count)
        {
            GameLocation location = Main.Instance.ActiveLocation;
            for (int i = 0; i < count; i++)
            {
                // A lake 20 long gives x between -10 and 10.
                Vector3 position = new Vector3(Random.Range(-location.Length / 2, location.Length / 2), Random.Range(location.WaterDepth, location.WaterTop));
                Object.Instantiate(prefab, position, Quaternion.identity);
            }
        }
    }
}
