/*
 * Location table row: a name, eight integer area values in plain and Far variants, and counts of
 * coins, larva and toxic larva.
 */
using System;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public sealed class LocationSettings : TableEntity
    {
        public string name;
        public int areaTop;
        public int areaMiddle;
        public int areaDown;
        public int areaBottom;
        public int areaTopFar;
        public int areaMiddleFar;
        public int areaDownFar;
        public int areaBottomFar;
        public int countCoins;
        public int countLarva;
        public int countToxicLarva;
    }
}
