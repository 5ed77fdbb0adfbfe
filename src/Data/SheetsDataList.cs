using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster.Data
{
    [System.Serializable]
    public class SheetsDataList : ScriptableObject
    {
        [SerializeField]
        public System.Collections.Generic.List<ScriptableObject> list;
    }
}
