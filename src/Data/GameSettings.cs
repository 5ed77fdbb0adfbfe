/*
 * A global settings row with session, day and night lengths, money rewards and a dev switch.
 * SetDefaultValues fills only the three timing fields (60, 180 and 60) and returns the instance.
 * The money fields, isDevOn and devId keep their language defaults of zero, false and null.
 */
using System;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public sealed class GameSettings : TableEntity
    {
        private const int DefaultSessionTime = 60;
        private const int DefaultLengthOfNight = 60;
        private const int DefaultLengthOfDay = 180;

        public int sessionTime;
        public int lengthOfNight;
        public int lengthOfDay;
        public int moneyForHatching;
        public int moneyForUnlockLocation;
        public int moneyPerKilogram;
        public bool isDevOn;
        public string devId;

        public GameSettings SetDefaultValues()
        {
            sessionTime = DefaultSessionTime;
            lengthOfDay = DefaultLengthOfDay;
            lengthOfNight = DefaultLengthOfNight;
            return this;
        }
    }
}
