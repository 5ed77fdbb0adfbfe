/*
 * Serializable record of one fish's settings, weight, speed, spawn area, type, cost and
 * experience; FishBehaviourBase reads Settings.id, Type and Weight from it.
 */
using UltimateFishmaster.Data;
using UnityEngine;

namespace UltimateFishmaster
{
    [System.Serializable]
    public sealed class FishData
    {
        public FishSettings Settings { get; set; }
        public float Weight { get; set; }
        public float Speed { get; set; }
        public RectArea SpawnArea { get; set; }
        public FishType Type { get; set; }
        public float Cost { get; set; }
        public int Experience { get; set; }
    }
}
