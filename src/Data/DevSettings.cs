/*
 * A developer override row from the dev table. SetDefaultValues resets each of its own fields to
 * off, zero money and "id_0001" for rod and lure, then returns the same instance so the call can
 * be chained.
 */
using System;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public sealed class DevSettings : TableEntity
    {
        public int money;
        public bool isSkipTutorial;
        public bool isShowGizmo;
        public bool isUnlockAllFishes;
        public bool isOnDebugLog;
        public bool isClearSave;
        public string activeRodId;
        public string activeLureId;

        public DevSettings SetDefaultValues()
        {
            money = 0;
            isSkipTutorial = false;
            isShowGizmo = false;
            isUnlockAllFishes = false;
            isOnDebugLog = false;
            isClearSave = false;
            activeRodId = "id_0001";
            activeLureId = "id_0001";
            return this;
        }
    }
}
