/*
 * Rods table row holding rope length, cost, reeling time and speed, rigidty and length as
 * integers.
 */
using System;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public sealed class FishingRodSettings : TableEntity
    {
        public int ropeLength;
        public int cost;
        public int reelingTime;
        public int reelingSpeed;
        public int rigidty;
        public int length;
    }
}
