/*
 * Lure table row with float weight, sink speed, buoyancy, cost and radius, plus an integer
 * sinkSpeedForShop.
 */
using System;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public sealed class LureSettings : TableEntity
    {
        public float weight;
        public float sinkDownSpeed;
        public float buoyancy;
        public float cost;
        public float radius;
        public int sinkSpeedForShop;
    }
}
