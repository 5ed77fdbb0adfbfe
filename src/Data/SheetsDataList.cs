/*
 * An asset holding prebuilt tables, which FishmasterSheetsDocument.InitializeWithoutLoading reads
 * by fixed index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster.Data
{
    [System.Serializable]
    public class SheetsDataList : ScriptableObject
    {
        [SerializeField]
        public List<ScriptableObject> list;
    }
}
