/*
 * A fish balance table that also tracks which fish are unlocked. CheckAvaliables seeds the saved
 * availability list from the table when none is stored, then marks as available each fish whose id
 * appears in that list. SaveAvaliables writes the ids of all available fish back to the save. Get
 * runs FishSettings.Check on each row it finds before returning it, which changes the shared row
 * in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster.Data
{
    public sealed class FishTable : BalanceTableBase<FishSettings>
    {
        private GameSave _gameSave;

        private GameSave Save
        {
            get
            {
                if ( _gameSave == null )
                {
                    _gameSave = Main.Instance.Save;
                }

                return _gameSave;
            }
        }

        public int Count => list.Count;

        public void CheckAvaliables()
        {
            // With nothing saved yet, the table's own avalibale flags become the stored list.
            if ( string.IsNullOrEmpty( Main.Instance.Save.GameData.AvaliablesFishList ) )
            {
                SaveAvaliables();
            }

            var loadList = Save.GetAvaliablesFishList();
            if ( loadList.Count > 0 )
            {
                foreach ( var fish in list )
                {
                    if ( !fish.avalibale )
                    {
                        // This only turns availability on, so a saved list never hides a fish the
                        // table already marks available.
                        fish.avalibale = loadList.Contains( fish.id );
                    }
                }
            }
        }

        public void CheckList()
        {
            // Drops rows with a null or empty id.
            list.RemoveAll( fish => string.IsNullOrEmpty( fish.id ) );
        }

        public void SaveAvaliables()
        {
            var availableIds = new List<string>();
            foreach ( var fish in list )
            {
                if ( fish.avalibale )
                {
                    availableIds.Add( fish.id );
                }
            }

            Save.SaveAvaliablesFishList( availableIds );
        }

        /// <summary>
        /// Out-of-range indices clamp to the ends: -3 returns row 0, and 99 on a 10-row table
        /// returns row 9. An empty table throws.
        /// </summary>
        public FishSettings GetByIndex( int index ) { return list[Mathf.Clamp( index, 0, list.Count - 1 )]; }

        public override FishSettings Get( string id )
        {
            var fish = base.Get( id );
            if ( fish != null )
            {
                fish.Check();
                return fish;
            }

            return null;
        }

        public bool IsAvaliableHatch( string id )
        {
            // True when any fish names this id in avaliableAfterUnlock.
            return list.Find( fish => fish.avaliableAfterUnlock == id ) != null;
        }
    }
}
