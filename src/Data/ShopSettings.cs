/*
 * Shop row whose type field stores the name of a Type member as text, which ShopTable matches
 * against Type.ToString().
 */
using UnityEngine;

namespace UltimateFishmaster.Data
{
    [System.Serializable]
    public sealed class ShopSettings : TableEntity
    {
        public enum Type
        {
            lure,
            rod,
            head,
            location
        }
        public string type;
        public string personalId;
        public int cost;
        public string descriptionKey;
    }
}
