/*
 * Holds all nine balance tables and finds them by name. InitializeTables creates empty table
 * instances, each named after one of the sheet constants, ready to be filled by Parse.
 * InitializeWithoutLoading instead adopts prebuilt tables from a SheetsDataList. Those tables must
 * be stored in the fixed order rods, locations, localize, lures, fishes, global, experience, dev,
 * shop. GetTable returns the first table whose GetName matches, or null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster.Data
{
    public class FishmasterSheetsDocument
    {
        /// <summary>
        /// Sheet names that GetTable compares against each table's stored name.
        /// </summary>
        public const string TableFishesName = "fishes";
        public const string TableGlobalName = "global";
        public const string TableLuresName = "lures";
        public const string TableLocalizeName = "localize";
        public const string TableLocationsName = "locations";
        public const string TableFishingRodsName = "rods";
        public const string TableExperienceName = "experience";
        public const string TableDevName = "dev";
        public const string TableShopName = "shop";

        /// <summary>
        /// Empty until one of the two initializers fills it.
        /// </summary>
        private List<IBalanceTable<TableEntity>> _tables = new List<IBalanceTable<TableEntity>>();

        public FishmasterSheetsDocument() { }

        public void InitializeTables()
        {
            _tables.Add( ScriptableObject.CreateInstance<FishingRodTable>()
                                         .SetName( TableFishingRodsName ) );
            _tables.Add( ScriptableObject.CreateInstance<LocationTable>()
                                         .SetName( TableLocationsName ) );
            _tables.Add( ScriptableObject.CreateInstance<LocalizeTable>()
                                         .SetName( TableLocalizeName ) );
            _tables.Add( ScriptableObject.CreateInstance<LureTable>()
                                         .SetName( TableLuresName ) );
            _tables.Add( ScriptableObject.CreateInstance<FishTable>()
                                         .SetName( TableFishesName ) );
            _tables.Add( ScriptableObject.CreateInstance<GameSettingsTable>()
                                         .SetName( TableGlobalName ) );
            _tables.Add( ScriptableObject.CreateInstance<ExperienceTable>()
                                         .SetName( TableExperienceName ) );
            _tables.Add( ScriptableObject.CreateInstance<DevTable>()
                                         .SetName( TableDevName ) );
            _tables.Add( ScriptableObject.CreateInstance<ShopTable>()
                                         .SetName( TableShopName ) );
        }

        public void InitializeWithoutLoading( SheetsDataList sheetsDataList )
        {
            // This replaces the list rather than appending to it. Slot positions are fixed, and an
            // element of another type becomes null through the as cast. Lookup names come from
            // each asset's own stored _name.
            _tables = new List<IBalanceTable<TableEntity>>()
            {
                sheetsDataList.list[0] as FishingRodTable,
                sheetsDataList.list[1] as LocationTable,
                sheetsDataList.list[2] as LocalizeTable,
                sheetsDataList.list[3] as LureTable,
                sheetsDataList.list[4] as FishTable,
                sheetsDataList.list[5] as GameSettingsTable,
                sheetsDataList.list[6] as ExperienceTable,
                sheetsDataList.list[7] as DevTable,
                sheetsDataList.list[8] as ShopTable
            };
        }

        public IBalanceTable<TableEntity> GetTable( string tableName )
        {
            // The comparison is exact and case-sensitive; Find returns null when no table matches.
            return _tables.Find( item => item.GetName() == tableName );
        }
    }
}
