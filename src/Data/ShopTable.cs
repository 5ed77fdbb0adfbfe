/*
 * Finds the shop row for an item kind and personal id, matching type case-sensitively against the
 * enum name; returns null when no row matches.
 */
using UnityEngine;

namespace UltimateFishmaster.Data
{
    [System.Serializable]
    public sealed class ShopTable : BalanceTableBase<ShopSettings>
    {
        public ShopSettings GetByType( ShopSettings.Type type, string id)
        {
            return list.Find( item => item.type == type.ToString() && item.personalId == id);
        }
    }
}
